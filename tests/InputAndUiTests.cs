/*
 * The tests feed touches through Host.Touch, which takes effect on the next Host.Step, then step
 * frames or run game time. They cover machine buttons, camera panning, bed hover, and the UI
 * animation components such as LerpScale, LerpColor and LerpPosition. Components come from Make,
 * whose setup runs before the component wakes, so start states such as CustomScale or ScaleToCurve
 * apply from the first frame. Physics callbacks are delivered directly with SendMessage or
 * Host.Trigger. Many checks read scale or position at fixed times, so they depend on each
 * component's speed and duration.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputAndUiTests : EngineTest
{
    static T Button<T>() where T : MachineButton
    {
        // Places the button under the world's game parent at (−3, 2) and gives it a 2D box
        // collider so touches can hit it.
        T button = Room.Make(typeof(T).Name, Room.world.gameParent, -3f, 2f).AddComponent<T>();
        button.gameObject.AddComponent<BoxCollider2D>();
        return button;
    }

    [Fact]
    public void MachineButtonsClickOnATapButNotOnADrag()
    {
        ButtonMachineStart start = null;
        ButtonMachineScheme scheme = null;
        Machine machine = null;
        Room.Build(() =>
        {
            machine = Room.Make("Machine", null).AddComponent<Machine>();
            machine.animator = machine.gameObject.AddComponent<Animator>();
            machine.scheme = new Sprite();
            MachineSchemePopup popup = Room.Make("SchemePopup", Room.ui).AddComponent<MachineSchemePopup>();
            popup.image = popup.gameObject.AddComponent<Image>();
            popup.machine = machine;
            popup.gameObject.SetActive(false);
            Room.world.machineSchemePopup = popup;
            start = Button<ButtonMachineStart>();
            start.machine = machine;
            scheme = Button<ButtonMachineScheme>();
            // The scheme button moves to (3, 2) so a tap on it cannot reach the start button.
            scheme.transform.localPosition = new Vector3(3f, 2f, 0f);
        });
        // A touch begins on the start button and ends 60 px away. That counts as a drag, so two
        // frames later the machine animator still has no state.
        Host.Touch(0, Room.ScreenPoint(start.transform.position), TouchPhase.Began);
        Host.Step();
        Host.Touch(0, Room.ScreenPoint(start.transform.position) + new Vector2(60f, 0f), TouchPhase.Ended);
        Host.Step();
        Host.Step();
        Assert.Null(machine.animator.currentState);
        // A tap in place clicks the button, and the machine goes to "Matching".
        Room.Tap(start.transform.position);
        Host.Step();
        Assert.Equal("Matching", machine.animator.currentState);
        Room.Tap(scheme.transform.position);
        Host.Step();
        // Tapping the scheme button opens the popup, which shows the machine's scheme sprite.
        Assert.True(Room.world.machineSchemePopup.gameObject.activeSelf);
        Assert.Same(machine.scheme, Room.world.machineSchemePopup.image.sprite);
    }

    [Fact]
    public void ADragOverTheBackgroundPansTheCameraOppositeToTheFingerWithinTheRoom()
    {
        Room.Build(() =>
        {
            // The background sits at z 5 with a 40 by 20 collider and TriggerCameraMovement, so
            // drags that start on it pan the camera.
            GameObject background = Room.Make("Background", Room.world.gameParent, 0f, 0f, 5f);
            background.AddComponent<BoxCollider2D>().size = new Vector2(40f, 20f);
            background.AddComponent<TriggerCameraMovement>();
        });
        Host.Step();
        Vector2 from = new Vector2(640f, 100f);
        Host.Touch(0, from, TouchPhase.Began);
        Host.Step();
        Host.Touch(0, from - new Vector2(40f, 0f), TouchPhase.Moved);
        Host.Step();
        // 40 px of 1280 across a view 10 units high at 16:9.
        Assert.Equal(40f / 1280f * 10f * 1280f / 720f, Room.camera.transform.position.x, 3);
        Host.Touch(0, from - new Vector2(600f, 0f), TouchPhase.Moved);
        Host.Step();
        // A 600 px drag would move 8.33 units, but the camera is held so its half-width of 8.89
        // stays inside 10, which leaves 1.11.
        Assert.Equal(10f - 5f * 1280f / 720f, Room.camera.transform.position.x, 3);
        Host.Touch(0, from - new Vector2(600f, 0f), TouchPhase.Ended);
        Host.Step();
        // Once the touch ends the drag is over. A new touch on the bed goes to the bed's hover and
        // does not start a drag.
        Assert.False(Room.camera.GetComponent<CameraMovement>().dragging);
        Host.Touch(0, Room.ScreenPoint(Room.bed.transform.position), TouchPhase.Began);
        Host.Step();
        Assert.False(Room.camera.GetComponent<CameraMovement>().dragging);
        Assert.NotNull(Room.bed.hoverFeedback.hoverTouch);
    }

    [Fact]
    public void ATouchOnAFreeBedPulsesItsHoverUntilTheTouchEnds()
    {
        Room.Build();
        HoverFeedback hover = Room.bed.hoverFeedback;
        // Touching a free bed sets the hover touch and starts its scale pulse. Two frames after
        // the touch ends, the hover touch is cleared.
        Host.Touch(0, Room.ScreenPoint(Room.bed.transform.position), TouchPhase.Began);
        Host.Step();
        Host.Run(0.1f);
        Assert.NotNull(hover.hoverTouch);
        Assert.Equal(LerpState.Lerp, hover.lerpScale.lerpState);
        Host.Touch(0, Room.ScreenPoint(Room.bed.transform.position), TouchPhase.Ended);
        Host.Step();
        Host.Step();
        Assert.Null(hover.hoverTouch);
        // With canHover false, a tap on the bed leaves no hover touch.
        hover.canHover = false;
        Room.Tap(Room.bed.transform.position);
        Assert.Null(hover.hoverTouch);
    }

    [Fact]
    public void LerpColorFadesOutAndBackLerpCountTimesAndEndsOnStartColor()
    {
        // Set up with state Lerp and a count of 2, the color runs at once. By 0.2 s green is near
        // 0, at 0.5 s the color is still off white, and by 0.9 s the state is Neutral and back on
        // white, its start color.
        LerpColor lerp = Make<LerpColor>(l =>
        {
            l.image = l.gameObject.AddComponent<Image>();
            l.lerpCount = 2;
            l.lerpState = LerpState.Lerp;
        });
        Host.Run(0.2f);
        Assert.InRange(lerp.image.color.g, 0f, 0.05f);
        Host.Run(0.3f);
        Assert.NotEqual(Color.white, lerp.image.color);
        Host.Run(0.4f);
        Assert.Equal(LerpState.Neutral, lerp.lerpState);
        Assert.Equal(Color.white, lerp.image.color);
    }

    [Fact]
    public void LerpScalePulsesLerpCountTimes()
    {
        LerpScale lerp = Make<LerpScale>(l => l.lerpCount = 2);
        // By 0.2 s the scale is between 1.04 and 1.05 on its way up, and both pulses end within
        // 0.9 s.
        lerp.StartLerp();
        Host.Run(0.2f);
        Assert.InRange(lerp.transform.localScale.x, 1.04f, 1.05f);
        Host.Run(0.7f);
        Assert.Equal(LerpState.Neutral, lerp.lerpState);
    }

    [Fact]
    public void LerpScaleDelayCollapsesThenEndsInARandomScale()
    {
        LerpScale lerp = Make<LerpScale>(l => l.lerpCount = 2);
        // A 0.5 s delay first collapses the scale to zero. The state is still Delay at 0.4 s and
        // RandomScale by 0.6 s.
        lerp.StartLerp(0.5f);
        Assert.Equal(Vector3.zero, lerp.transform.localScale);
        Host.Run(0.4f);
        Assert.Equal(LerpState.Delay, lerp.lerpState);
        Host.Run(0.2f);
        Assert.Equal(LerpState.RandomScale, lerp.lerpState);
        // The second pulse goes to a random target near the first one's.
        Until(() =>
        {
            // On every frame until Neutral, which comes within 1 s, the scale stays between 0.8
            // and 1.3.
            Assert.InRange(lerp.transform.localScale.x, 0.8f, 1.3f);
            return lerp.lerpState == LerpState.Neutral;
        }, 1f);
    }

    [Fact]
    public void LerpCustomScaleSnapsToItsStartAndEndsOnItsEndWithAnAxisLeftUnchanged()
    {
        LerpScale lerp = Make<LerpScale>(l =>
        {
            // Setting CustomScale before waking snaps the scale to the custom start, 0.5, before
            // any frame runs.
            l.lerpState = LerpState.CustomScale;
            l.customStartScale = new Vector3(0.5f, 0.5f, 1f);
            l.customEndScale = new Vector3(2f, 2f, 1f);
            l.customSpeed = 0.1f;
        });
        Assert.Equal(0.5f, lerp.transform.localScale.x);
        // At speed 0.1 the growth to 2 ends within 5 s and lands exactly on the end scale, with z
        // left at 1.
        Until(() => lerp.lerpState == LerpState.Neutral, 5f);
        Assert.True(new Vector3(2f, 2f, 1f) == lerp.transform.localScale);
        // Shrinking eases down to its end and ends too.
        lerp.StartCustomLerp(lerp.transform.localScale, new Vector3(0.5f, 0.5f, 1f), 0f);
        Until(() => lerp.lerpState == LerpState.Neutral, 5f);
        Assert.True(new Vector3(0.5f, 0.5f, 1f) == lerp.transform.localScale);
    }

    [Fact]
    public void ScaleToCurveGrowsAlongTheCurveAndCompletesOnce()
    {
        int completed = 0;
        LerpScale lerp = Make<LerpScale>(l =>
        {
            // ScaleToCurve with the PopIn curve starts from zero. Within 2 s it reaches scale 1
            // and onComplete fires exactly once.
            l.lerpState = LerpState.ScaleToCurve;
            l.animationCurvePrefab = Make<AnimationCurvesPrefab>().gameObject;
            l.curve = AnimationCurves.PopIn;
            l.onComplete = new UnityEngine.Events.UnityEvent();
            l.onComplete.AddListener(() => completed++);
        });
        Assert.Equal(Vector3.zero, lerp.transform.localScale);
        Host.Run(2f);
        Assert.Equal(1, completed);
        Assert.Equal(1f, lerp.transform.localScale.x, 2);
    }

    [Fact]
    public void LoopToCurvePulsesAroundTheBaseScale()
    {
        LerpScale lerp = Make<LerpScale>(l =>
        {
            // With the Pulse curve and amplitude 0.5, the scale peaks near 1.5 at 0.25 s and 0.75
            // s and is back near 1 at 0.5 s, a half-second cycle here.
            l.lerpState = LerpState.LoopToCurve;
            l.animationCurvePrefab = Make<AnimationCurvesPrefab>().gameObject;
            l.curve = AnimationCurves.Pulse;
            l.amplitude = 0.5f;
        });
        Host.Run(0.25f);
        Assert.InRange(lerp.transform.localScale.x, 1.4f, 1.5f);
        Host.Run(0.25f);
        Assert.InRange(lerp.transform.localScale.x, 1f, 1.1f);
        Host.Run(0.25f);
        Assert.InRange(lerp.transform.localScale.x, 1.4f, 1.5f);
    }

    [Fact]
    public void LerpPositionMovesToRandomPointsInsideItsBounds()
    {
        LerpPosition lerp = Make<LerpPosition>(l =>
        {
            // obj and bounds are the same 200 by 100 RectTransform, so random targets fall within
            // ±100 in x and ±50 in y.
            l.obj = l.gameObject.AddComponent<RectTransform>();
            l.bounds = l.obj;
            l.bounds.sizeDelta = new Vector2(200f, 100f);
            l.lerpCount = 3;
        });
        // After the 0.2 s delay, 0.1 s of movement leaves the object off the origin, and the next
        // 60 frames all stay inside the bounds.
        lerp.StartWithDelay(0.2f, LerpPositionState.Random);
        Host.Run(0.3f);
        Assert.NotEqual(Vector3.zero, lerp.obj.localPosition);
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            Assert.InRange(lerp.obj.localPosition.x, -100f, 100f);
            Assert.InRange(lerp.obj.localPosition.y, -50f, 50f);
        }
        // Once its count is done it rests, and a new start moves it again.
        Host.Run(1f);
        Vector3 rest = lerp.obj.localPosition;
        Host.Run(0.2f);
        Assert.Equal(rest, lerp.obj.localPosition);
        lerp.StartRandomLerp();
        Host.Run(0.2f);
        Assert.NotEqual(rest, lerp.obj.localPosition);
    }

    [Fact]
    public void AnimatedImageStartsEveryListedItem()
    {
        RectTransform[] items = new RectTransform[2];
        Make<AnimatedImage>(a =>
        {
            for (int i = 0; i < 2; i++)
            {
                items[i] = new GameObject("Item").AddComponent<RectTransform>();
                items[i].gameObject.AddComponent<LerpScale>();
                items[i].gameObject.AddComponent<LerpColor>();
            }
            // Each listed item carries both a LerpScale and a LerpColor. One frame after waking,
            // AnimatedImage has moved both off Neutral on every item.
            a.objList = items;
        });
        Host.Step();
        foreach (RectTransform item in items)
        {
            Assert.NotEqual(LerpState.Neutral, item.GetComponent<LerpScale>().lerpState);
            Assert.NotEqual(LerpState.Neutral, item.GetComponent<LerpColor>().lerpState);
        }
    }

    [Fact]
    public void AnAnimatedButtonGrowsWhilePressedEasesBackAndForwardsItsClick()
    {
        UIAnimatedButtonEventTrigger child = null;
        int clicks = 0;
        UIAnimatedButton button = Make<UIAnimatedButton>(b =>
        {
            b.curvesPrefab = Make<AnimationCurvesPrefab>().gameObject;
            b.amplitude = 0.2f;
            b.gameObject.AddComponent<Button>().onClick.AddListener(() => clicks++);
            b.gameObject.AddComponent<Toggle>();
            // The event trigger sits on a child and forwards pointer events to the parent's
            // UIAnimatedButton.
            child = new GameObject("Label").AddComponent<UIAnimatedButtonEventTrigger>();
            child.transform.SetParent(b.transform, false);
        });
        // While held, the scale rises to about 1.1 at 0.25 s and reaches 1 + amplitude, 1.2, by
        // 0.75 s. After release it eases back to 1 within 0.75 s.
        child.OnPointerDown(null);
        Host.Run(0.25f);
        Assert.InRange(button.transform.localScale.x, 1.05f, 1.15f);
        Host.Run(0.5f);
        Assert.Equal(1.2f, button.transform.localScale.x, 2);
        child.OnPointerUp(null);
        Host.Run(0.75f);
        Assert.Equal(1f, button.transform.localScale.x, 2);
        // The click reaches the parent Button's listener once and leaves its Toggle on.
        child.OnPointerClick(null);
        Assert.Equal(1, clicks);
        Assert.True(button.GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void UIPulsateOscillatesWithinItsAmplitude()
    {
        UIPulsate pulse = Make<UIPulsate>(p =>
        {
            p.frequency = 2f;
            p.amplitude = 0.1f;
        });
        Host.Run(0.75f);
        // The scale follows 1 + sin(frequency × time) × amplitude. Near time 0.75, sin(1.5) ≈
        // 0.997, so x ≈ 1.0997, above 1.09.
        Assert.Equal(1f + Mathf.Sin(2f * Time.time) * 0.1f, pulse.transform.localScale.x, 4);
        Assert.True(pulse.transform.localScale.x > 1.09f);
    }

    [Fact]
    public void RandomItemShakeMovesOneItemAtATimeUnlessAllIsUnlocked()
    {
        RectTransform[] items = new RectTransform[3];
        RandomItemShake shake = null;
        Room.Build(() => shake = Make<RandomItemShake>(s =>
        {
            for (int i = 0; i < 3; i++)
            {
                // The items sit at x 0, 100 and 200 under the shaker; across 300 frames at most
                // one is ever off its home x.
                items[i] = Room.Make("Item", s.transform, 100f * i, 0f).AddComponent<RectTransform>();
            }
            s.objList = items;
            s.amount = 5f;
        }));
        for (int i = 0; i < 300; i++)
        {
            Host.Step();
            int moved = 0;
            for (int k = 0; k < 3; k++)
            {
                moved += items[k].localPosition.x != 100f * k ? 1 : 0;
            }
            Assert.True(moved <= 1);
        }
        Host.Restart();
        // With unlockAll set on the world, the shaker turns itself off after one frame, even with
        // an empty list.
        Room.Build(() => Room.world.unlockAll = true);
        shake = Make<RandomItemShake>(s => s.objList = new RectTransform[0]);
        Host.Step();
        Assert.False(shake.enabled);
    }

    [Fact]
    public void LayoutHelpersSizeAndPlaceTheirTargets()
    {
        UIScrollbarFix fix = Make<UIScrollbarFix>(f =>
        {
            f.scrollRect = f.gameObject.AddComponent<ScrollRect>();
            f.scrollbar = f.gameObject.AddComponent<Scrollbar>();
            // A scrollbar value of 0.8 and size of 0.4 end as a vertical normalized position of
            // 0.6 after one frame.
            f.scrollbar.value = 0.8f;
            f.scrollbar.size = 0.4f;
        });
        CanvasContainerResize resize = Make<CanvasContainerResize>(r =>
        {
            r.gameObject.AddComponent<RectTransform>();
            r.contentTransform = new GameObject("Content").transform;
            // Rows at y 0, −120 and −240 make the container 240 high, the span down to the lowest
            // row.
            foreach (float y in new[] { 0f, -120f, -240f })
            {
                RectTransform child = new GameObject("Row").AddComponent<RectTransform>();
                child.anchoredPosition = new Vector2(0f, y);
                child.SetParent(r.contentTransform, false);
            }
        });
        ColoringBackground background = Make<ColoringBackground>(b =>
        {
            // A 200 by 100 texture under a camera of aspect 2 scales the background to (20, 10,
            // 1).
            b.tex = new Texture2D(200, 100);
            b.gameCam = b.gameObject.AddComponent<Camera>();
            b.gameCam.aspect = 2f;
        });
        // An orderInLayer of 7 becomes the MeshRenderer's sorting order.
        MeshRenderedLayer layer = Make<MeshRenderedLayer>(l => l.orderInLayer = 7);
        Host.Step();
        Assert.Equal(0.6f, fix.scrollRect.normalizedPosition.y, 4);
        Assert.Equal(240f, ((RectTransform)resize.transform).sizeDelta.y);
        Assert.True(new Vector3(20f, 10f, 1f) == background.transform.localScale);
        Assert.Equal(7, layer.GetComponent<MeshRenderer>().sortingOrder);
    }

    [Fact]
    public void CollisionBaseRecordsTheColliderItsDetectionTypePicks()
    {
        CollisionBase detect = Make<CollisionBase>(c => c.detectionType = DetectionType.Exit);
        Collider2D a = new GameObject("A").AddComponent<BoxCollider2D>();
        Collider2D b = new GameObject("B").AddComponent<BoxCollider2D>();
        // With Exit detection, entering is ignored and only the exit records the collider.
        detect.gameObject.SendMessage("OnTriggerEnter2D", a);
        Assert.Null(detect.activeCollider);
        detect.gameObject.SendMessage("OnTriggerExit2D", a);
        Assert.Same(a, detect.activeCollider);
        detect.detectionType = DetectionType.Stay;
        detect.checkOnlySelected = true;
        detect.colliders = new[] { a };
        // With checkOnlySelected, b is ignored while the list holds only a, so a stays recorded;
        // once b is listed it replaces a.
        detect.gameObject.SendMessage("OnCollisionStay2D", new Collision2D { collider = b });
        Assert.Same(a, detect.activeCollider);
        detect.colliders = new[] { a, b };
        detect.gameObject.SendMessage("OnCollisionStay2D", new Collision2D { collider = b });
        Assert.Same(b, detect.activeCollider);
    }

    [Fact]
    public void TurbulencePushesOnlyActiveNonKinematicBallsAndNeverBelowMinYForce()
    {
        TurbulenceArea area = Make<TurbulenceArea>(t =>
        {
            t.force = new Vector2(10f, 2f);
            t.minYForce = 5f;
            // yForceCof is private and set by reflection to 1, so the y push is force.y × 1 = 2,
            // below minYForce 5.
            typeof(TurbulenceArea).GetField("yForceCof", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, 1f);
        });
        Collider ball = Make<BallPitBall>(b => b.gameObject.AddComponent<Rigidbody>()).gameObject.AddComponent<SphereCollider>();
        Collider plain = Make<Rigidbody>().gameObject.AddComponent<SphereCollider>();
        // While the area is inactive the ball gets no push; once the area is active, a body
        // without BallPitBall gets none either.
        Host.Trigger("OnTriggerStay", area, ball);
        Assert.Equal(Vector3.zero, ball.attachedRigidbody.velocity);
        area.isActive = true;
        Host.Trigger("OnTriggerStay", area, plain);
        Assert.Equal(Vector3.zero, plain.attachedRigidbody.velocity);
        // The ball's y velocity becomes max(2, 5) × fixedDeltaTime = 5 × fixedDeltaTime.
        Host.Trigger("OnTriggerStay", area, ball);
        Assert.Equal(5f * Time.fixedDeltaTime, ball.attachedRigidbody.velocity.y, 4);
        ball.attachedRigidbody.isKinematic = true;
        // A kinematic ball is not pushed again, so its velocity stays at that value rather than
        // doubling.
        Host.Trigger("OnTriggerStay", area, ball);
        Assert.Equal(5f * Time.fixedDeltaTime, ball.attachedRigidbody.velocity.y, 4);
    }
}
