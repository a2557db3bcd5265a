/*
 * Plays rides through the room's toys, bed and collision detector, and checks the animal and toy
 * states the game code reaches at each step. Each test builds the room with Room.Build and can
 * pass a callback that adds or rewires objects before the test starts. Then it moves animals with
 * Walk, Tap, Touch or Trigger and advances time with Step, Run or Until. Seat and WalksAgain hold
 * the checks shared by every ride's start and end.
 */
using System.Reflection;
using CalneNor;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class RideTests : EngineTest
{
    /// <summary>
    /// The first animal in the room's list, which most tests ride.
    /// </summary>
    static BaseAnimalBehaviour Bunny
    {
        get { return Room.animals[0]; }
    }

    /// <summary>
    /// The parent that animals and toys sit under on the floor. WalksAgain uses it to check that a
    /// rider has been taken off its toy.
    /// </summary>
    static Transform Game
    {
        get { return Room.world.gameParent; }
    }

    /// <summary>From the trigger message to the animal seated.</summary>
    static void Seat(BaseAnimalBehaviour animal, ToyBase toy)
    {
        // The first assertion runs straight after the walk, so reaching the toy must set Equipping
        // at once. Equipped may come some frames later, so Until waits for it.
        Room.Walk(animal, toy);
        Assert.Equal(ToyState.Equipping, toy.state);
        Until(() => toy.state == ToyState.Equipped);
        Assert.Equal(AnimalState.InToy, animal.State);
        Assert.Same(toy.transform, animal.transform.parent);
    }

    /// <summary>From the end of the ride to the animal walking on the floor again.</summary>
    static void WalksAgain(BaseAnimalBehaviour animal, ToyBase toy)
    {
        // The animal must be back under the floor parent with physics and the behaviour active
        // again, and the toy must be hoverable again. CanUseObject still returns false right after
        // the ride, so the same toy refuses the animal at first.
        Until(() => animal.State == AnimalState.Walking);
        Assert.Equal(ToyState.Removed, toy.state);
        Assert.True(animal.enabled);
        Assert.False(animal.rb.isKinematic);
        Assert.Same(Game, animal.transform.parent);
        Assert.True(toy.hoverFeedback.canHover);
        Assert.False(animal.CanUseObject(toy.gameObject));
    }

    /// <summary>No sound plays on in a loop: each toy's one-off sounds end by themselves.</summary>
    static void NoSoundLoops()
    {
        // The search covers every AudioSource in the scene, so a looping source left by any
        // earlier toy also fails the check.
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.loop);
    }

    [Fact]
    public void AnAnimalNapsInTheBedAndLeavesWhenItsTimerEnds()
    {
        Room.Build();
        Host.Step();
        BedBehaviour bed = Room.bed;
        Assert.True(bed.hoverFeedback.canHover);
        // Saved so the test can show that the animal returns to the spot it stood on before the
        // nap.
        Vector3 stood = Bunny.transform.position;
        Room.Walk(Bunny, bed);
        Assert.Equal(AnimalState.InBed, Bunny.State);
        Until(() => Bunny.isSleeping);
        Spine.AnimationState tracks = Bunny.baseAnimList.skeleton.AnimationState;
        // Track 0 is expected to hold the body pose and track 1 the eyes.
        Assert.Equal("lay", tracks.GetCurrent(0).AnimationName);
        Assert.Equal("eyesClose", tracks.GetCurrent(1).AnimationName);
        Assert.Equal(bed.animalPositions[0].position, Bunny.transform.position);
        Assert.False(bed.hoverFeedback.canHover);
        Assert.True(bed.timers[0].gameObject.activeSelf);
        // The nap is written to saved data while it lasts and cleared when it ends, as checked
        // later in this test. The restart test depends on this.
        Assert.Equal(1, SavedData.GetInt("BedSeat0Active0"));
        // Nine seconds in, the animal must still be asleep. Until then gives it three more seconds
        // to wake and walk.
        Host.Run(9f);
        Assert.True(Bunny.isSleeping);
        Until(() => Bunny.State == AnimalState.Walking, 3f);
        Assert.Equal(stood, Bunny.transform.position);
        Assert.True(bed.IsSeatEmpty(0));
        Assert.True(bed.hoverFeedback.canHover);
        Assert.Equal(0, SavedData.GetInt("BedSeat0Active0"));
        // Straight after leaving, the bed refuses the animal and it stays Walking. After 60 more
        // seconds the same walk puts it in bed.
        Room.Walk(Bunny, bed);
        Assert.Equal(AnimalState.Walking, Bunny.State);
        Host.Run(60f);
        Room.Walk(Bunny, bed);
        Assert.Equal(AnimalState.InBed, Bunny.State);
    }

    /// <summary>Gives the room's bed a second seat, with its own timer and position.</summary>
    static void TwoSeatBed()
    {
        BedBehaviour bed = Room.bed;
        // The first timer and position are kept, and a second one of each is added under the bed.
        // The animals array is resized to match, so both arrays hold one entry per seat.
        bed.timers = new[] { bed.timers[0], Room.Make("Timer1", bed.transform, 1f, 1.5f).AddComponent<Timer>() };
        bed.animalPositions = new[] { bed.animalPositions[0], Room.Make("Seat1", bed.transform, 1f, 0.2f).transform };
        bed.animals = new BaseAnimalBehaviour[2];
    }

    [Fact]
    public void ASleepingSeatIsRestoredIntoItsOwnSeatAfterARestart()
    {
        Room.Build(TwoSeatBed);
        Host.Step();
        Room.Walk(Bunny, Room.bed);
        // The bunny takes seat 0 three seconds ahead of the second animal, so its nap ends first.
        // At the restart only seat 1 is still in use.
        Host.Run(3f);
        Room.Walk(Room.animals[1], Room.bed);
        Until(() => Bunny.State == AnimalState.Walking);
        Assert.True(Room.animals[1].isSleeping);
        // After Restart the room is rebuilt with the same two-seat bed. Anything the bed holds
        // after this can only come from saved data.
        Host.Restart();
        Room.Build(TwoSeatBed);
        Host.Step();
        BaseAnimalBehaviour kitten = Room.animals[1];
        Assert.True(Room.bed.IsSeatEmpty(0));
        // The animal is expected in seat 1 and not moved into the free seat 0.
        Assert.Same(kitten, Room.bed.animals[1]);
        Assert.Equal(Room.bed.animalPositions[1].position, kitten.transform.position);
        // The restored nap lasts past 5 seconds and ends within the next 15.
        Host.Run(5f);
        Assert.True(kitten.isSleeping);
        Until(() => kitten.State == AnimalState.Walking, 15f);
        Assert.True(Room.bed.IsSeatEmpty(1));
        Assert.Equal(0, SavedData.GetInt("BedSeat1Active0"));
    }

    [Fact]
    public void TheSeesawRideEndsOnlyAfterATapTipsItToTheOtherSide()
    {
        ToySeesawBase seat = null;
        ToySeesaw board = null;
        Room.Build(() =>
        {
            board = Room.Make("Seesaw", Game).AddComponent<ToySeesaw>();
            // The component rotates its own transform, as no separate board object is made.
            board.board = board.transform;
            seat = Room.Toy<ToySeesawBase>("SeesawSeat", 0f, Game);
            seat.seesaw = board;
            // The seat sits on side 1. Tipping the board afterwards is checked as board.side
            // turning to -1.
            seat.side = 1;
            seat.colidableColl = Room.Make("Board", seat.transform).AddComponent<BoxCollider2D>();
        });
        Seat(Bunny, seat);
        // The rider's first child is offset by -0.6 on y, within three decimals, while seated. The
        // last line of this test expects it back at 0.
        Assert.Equal(-0.6f, Bunny.transform.GetChild(0).localPosition.y, 3);
        Assert.True(Bunny.baseAnimList.skeleton.flipX);
        Assert.Equal("swingDirectional", Bunny.baseAnimList.skeleton.AnimationState.GetCurrent(1).AnimationName);
        // Running a second past timeInToy does not end this ride: the seat stays Equipped until
        // the tap.
        Host.Run(seat.timeInToy + 1f);
        Assert.Equal(ToyState.Equipped, seat.state);
        Room.Tap(seat.transform.position);
        Assert.Equal(-1, board.side);
        WalksAgain(Bunny, seat);
        Assert.Equal(0f, Bunny.transform.GetChild(0).localPosition.y);
    }

    [Fact]
    public void TheSkateRidesAndPutsTheBoardBack()
    {
        ToySkate skate = null;
        Room.Build(() =>
        {
            skate = Room.Toy<ToySkate>("Skate", 0f, Game);
            skate.skateboard = Room.Make("Board", skate.transform).transform;
            skate.animator = skate.gameObject.AddComponent<Animator>();
        });
        Vector3 board = skate.skateboard.position;
        Seat(Bunny, skate);
        Assert.Equal("SkateboardAnim", skate.animator.currentState);
        Room.Tap(skate.transform.position);
        // A tap during the ride switches the toy to EquipType.Force. The treadmill test expects
        // the same.
        Assert.Equal(EquipType.Force, skate.equipType);
        // The board is moved away during the ride, so the final check shows that leaving puts it
        // back at its starting position.
        skate.skateboard.position = new Vector3(3f, 0f, 0f);
        WalksAgain(Bunny, skate);
        Assert.Equal(board, skate.skateboard.position);
    }

    [Fact]
    public void TheSlidePinsTheAnimalThenLetsItGo()
    {
        ToySlide slide = null;
        Room.Build(() =>
        {
            slide = Room.Toy<ToySlide>("Slide", 0f, Game);
            slide.animator = slide.gameObject.AddComponent<Animator>();
            // The private toySnapPivot field is set by reflection to the snap transform. Moving
            // toySnapPosition then moves the rider, and one Step later the animal stands at (1,
            // -2, 0).
            typeof(ToySlide).GetField("toySnapPivot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(slide, slide.toySnapPosition);
        });
        Seat(Bunny, slide);
        Assert.Equal("toy_slide_slideDown", slide.animator.currentState);
        slide.toySnapPosition.position = new Vector3(1f, -2f, 0f);
        Host.Step();
        Assert.Equal(new Vector3(1f, -2f, 0f), Bunny.transform.position);
        WalksAgain(Bunny, slide);
    }

    [Fact]
    public void TheSlingshotShootsTheAnimalWhenTheDragIsReleased()
    {
        ToySlingshot sling = null;
        Room.Build(() =>
        {
            sling = Room.Toy<ToySlingshot>("Slingshot", 0f, Game);
            sling.ropeCenter = Room.Make("Rope", sling.transform, 0f, 1f).transform;
            sling.restingPos = sling.ropeCenter;
            sling.cup = Room.Make("Cup", sling.transform, 0f, 1f).transform;
            sling.toySnapPosition.SetParent(sling.cup, false);
            // Sets how the drag becomes launch speed. The test only checks the direction of the
            // resulting velocity, not its size.
            sling.shootForceMultiplier = 3f;
            sling.maxForce = 5f;
            sling.moveBackSpeed = 10f;
            sling.load = new AudioClip();
            sling.pull = new AudioClip();
            sling.shoot = new AudioClip();
        });
        Seat(Bunny, sling);
        // As with the seesaw, waiting a second past timeInToy leaves the ride Equipped: only the
        // drag and release end it.
        Host.Run(sling.timeInToy + 1f);
        Assert.Equal(ToyState.Equipped, sling.state);
        // The touch starts on the slingshot, drags down and left to (-2, -1, 0), and ends at the
        // same point. One Step follows each phase so the toy reads it.
        Host.Touch(0, Room.ScreenPoint(sling.transform.position), TouchPhase.Began);
        Host.Step();
        Host.Touch(0, Room.ScreenPoint(new Vector3(-2f, -1f, 0f)), TouchPhase.Moved);
        Host.Step();
        // The cup must follow the drag to x = -2, to one decimal.
        Assert.Equal(-2f, sling.cup.position.x, 1);
        Host.Touch(0, Room.ScreenPoint(new Vector3(-2f, -1f, 0f)), TouchPhase.Ended);
        Host.Step();
        Assert.Equal(AnimalState.MidAir, Bunny.State);
        // The drag went left and down, and the shot flies right and up, so both velocity parts are
        // positive.
        Assert.True(Bunny.rb.velocity.x > 0f && Bunny.rb.velocity.y > 0f);
        Assert.Equal(ToyState.Removed, sling.state);
        NoSoundLoops();
        // The animal is placed at floor height for z = 0. One Step must then count as a landing
        // and return it to Walking, after which it can still get into bed.
        Bunny.transform.position = new Vector3(4f, World.GetYFromZ(0f), 0f);
        Host.Step();
        Assert.Equal(AnimalState.Walking, Bunny.State);
        Room.Walk(Bunny, Room.bed);
        Assert.Equal(AnimalState.InBed, Bunny.State);
    }

    [Fact]
    public void TheSwingSwingsForItsTimeAndComesToRest()
    {
        ToySwing swing = null;
        Room.Build(() =>
        {
            swing = Room.Toy<ToySwing>("Swing", 0f, Game);
            swing.swingPivot = Room.Make("Pivot", swing.transform).transform;
            // Setting both counts to one or two keeps the ride short enough for WalksAgain to wait
            // it out.
            swing.minTimes = 1;
            swing.maxTimes = 2;
            swing.swingSounds = new[] { new AudioClip() };
        });
        Seat(Bunny, swing);
        Host.Run(1f);
        // One second into the ride the pivot's z angle must lie between 20 and 31 degrees. After
        // the ride it must be exactly 0.
        Assert.InRange(swing.swingPivot.eulerAngles.z, 20f, 31f);
        WalksAgain(Bunny, swing);
        Assert.Equal(0f, swing.swingPivot.eulerAngles.z);
        NoSoundLoops();
    }

    [Fact]
    public void ATapOnTheTrampolineAddsAFlipThatTheNextJumpUndoes()
    {
        Room.Build();
        BaseAnimalBehaviour kitten = Room.animals[1];
        ToyTrampoline trampoline = Room.trampoline;
        Seat(kitten, trampoline);
        // While riding, the kitten's sphere collider must not collide with the trampoline's
        // collider. Leaving restores the collision.
        Assert.True(Physics.GetIgnoreCollision(kitten.sphereCollider, trampoline.toyCollider));
        // Seeds Unity's random generator so that whatever the tap picks at random is the same on
        // every run.
        UnityEngine.Random.InitState(3);
        Room.Tap(trampoline.transform.position);
        // Euler z stays in 0 to 360, so the flip is seen as an angle near 180. Its undoing is seen
        // as an angle within one degree of 0 on either side of the wrap.
        Until(() => kitten.transform.eulerAngles.z > 170f && kitten.transform.eulerAngles.z < 190f, 2f);
        Until(() => kitten.transform.eulerAngles.z < 1f || kitten.transform.eulerAngles.z > 359f, 2f);
        WalksAgain(kitten, trampoline);
        Assert.False(Physics.GetIgnoreCollision(kitten.sphereCollider, trampoline.toyCollider));
    }

    /// <summary>The room with a treadmill whose skeleton has these run animations and one idle.</summary>
    static ToyTreadmill Treadmill(params string[] runs)
    {
        ToyTreadmill treadmill = null;
        Room.Build(() =>
        {
            treadmill = Room.Toy<ToyTreadmill>("Treadmill", 0f, Game);
            AnimationListTreadmill list = treadmill.gameObject.AddComponent<AnimationListTreadmill>();
            list.skeleton = treadmill.gameObject.AddComponent<SkeletonAnimation>();
            // The run names are given in order, one for each speed level. The idle list gets the
            // single name "idle".
            list.runs.names.AddRange(runs);
            list.idles.names.Add("idle");
            // The smoke is a prefab with a DestroyTimer. Its copy appears under the treadmill
            // during the ride and is gone by the end of the next test.
            treadmill.smoke = Host.NewPrefab("Smoke").AddComponent<ParticleSystem>();
            treadmill.smoke.gameObject.AddComponent<DestroyTimer>();
        });
        return treadmill;
    }

    [Fact]
    public void TreadmillTapsSpeedItUpAndOnePastTheTopFlingsTheAnimalDizzy()
    {
        ToyTreadmill treadmill = Treadmill("run1", "run2", "run3", "run4", "run5", "run6");
        Seat(Bunny, treadmill);
        int parts = treadmill.transform.childCount;
        Room.Tap(treadmill.transform.position);
        Room.Tap(treadmill.transform.position);
        Assert.Equal(EquipType.Force, treadmill.equipType);
        // Two taps give a time scale of 1.25 on the movement track.
        Assert.Equal(1.25f, Bunny.baseAnimList.TrackMovement.timeScale);
        // Taps 3 to 6 bring the count to six, one for each run name given. After them the
        // treadmill has one more child than before.
        for (int tap = 3; tap <= 6; tap++)
        {
            Room.Tap(treadmill.transform.position);
        }
        Assert.Equal(parts + 1, treadmill.transform.childCount);
        // The seventh tap goes past the last run and throws the animal off.
        Room.Tap(treadmill.transform.position);
        Assert.Equal(ToyState.Removed, treadmill.state);
        // Unity's Vector3 == compares with a small tolerance, so the velocity need only be close
        // to these values.
        Assert.True(new Vector3(-9f, 6.6f, -2.4f) == Bunny.rb.velocity);
        // The treadmill is free again at once: the next animal gets on.
        BaseAnimalBehaviour kitten = Room.animals[1];
        Room.Walk(kitten, treadmill);
        Assert.Same(kitten, treadmill.animal);
        // At 0.7 seconds after the fling the bunny is Dizzy while the kitten rides. At 1.8 seconds
        // the bunny is back under the floor parent and the extra child has gone.
        Host.Run(0.7f);
        Assert.Equal(AnimalState.Dizzy, Bunny.State);
        Assert.Equal(AnimalState.InToy, kitten.State);
        Host.Run(1.1f);
        // The flung animal has left the treadmill, the kitten rides it and the smoke is gone.
        Assert.Same(Game, Bunny.transform.parent);
        Assert.Equal(parts, treadmill.transform.childCount);
        NoSoundLoops();
    }

    [Fact]
    public void ATreadmillRideEndsAtItsTimeAndATappedOneAtTheEndOfARunLoop()
    {
        ToyTreadmill treadmill = Treadmill("run1");
        // Sets this test's run loop to last two seconds. The static table is cleared at the end so
        // other tests don't see it.
        SkeletonAnimation.durations["run1"] = 2f;
        Seat(Bunny, treadmill);
        // Untapped, the first ride ends by itself and the bunny walks again.
        WalksAgain(Bunny, treadmill);
        BaseAnimalBehaviour kitten = Room.animals[1];
        Seat(kitten, treadmill);
        // After a tap the ride is still Equipped just past timeInToy. WalksAgain then waits for it
        // to end at the end of the run loop.
        Room.Tap(treadmill.transform.position);
        Host.Run(treadmill.timeInToy + 0.1f);
        Assert.Equal(ToyState.Equipped, treadmill.state);
        WalksAgain(kitten, treadmill);
        SkeletonAnimation.durations.Clear();
    }

    [Fact]
    public void TwoSeatedAnimalsRallyUntilJumpCountThenBothLeave()
    {
        ToyVolleyBall ball = null;
        ToyVolleyBallSeat[] seats = new ToyVolleyBallSeat[2];
        Room.Build(() =>
        {
            ball = Room.Make("Volleyball", Game).AddComponent<ToyVolleyBall>();
            ball.ball = Room.Make("Ball", ball.transform, 0f, 1f).transform;
            for (int i = 0; i < 2; i++)
            {
                // The seats stand at x = -2 and 2, on sides -1 and 1. The ball starts on side 1.
                seats[i] = Room.Toy<ToyVolleyBallSeat>("Seat" + i, i == 0 ? -2f : 2f, Game);
                seats[i].volleyBall = ball;
                seats[i].side = i == 0 ? -1 : 1;
            }
            ball.seats = seats;
            ball.side = 1;
            ball.jumpHeight = 1f;
            ball.ballHeight = 2f;
            // With jumpCount 4 the rally must end within 10 seconds of both seats being Equipped.
            ball.jumpCount = 4;
        });
        Room.Walk(Room.animals[0], seats[0]);
        Room.Walk(Room.animals[1], seats[1]);
        Until(() => seats[0].state == ToyState.Equipped && seats[1].state == ToyState.Equipped);
        Vector3 ballAt = ball.ball.position;
        Host.Run(0.5f);
        // Half a second into the rally the ball must have moved from where it was when both seats
        // became Equipped.
        Assert.NotEqual(ballAt, ball.ball.position);
        Until(() => ball.isOver, 10f);
        WalksAgain(Room.animals[0], seats[0]);
        WalksAgain(Room.animals[1], seats[1]);
    }

    [Fact]
    public void BusySwipedDraggedOrCoolingAnimalsAreRefused()
    {
        Room.Build();
        ToyTrampoline toy = Room.trampoline;
        // In each of these states both the trampoline and the bed must refuse the animal.
        AnimalState[] busy = { AnimalState.WaitingForFood, AnimalState.InToy, AnimalState.Dragging };
        foreach (AnimalState state in busy)
        {
            Bunny.SetState(state);
            Room.Walk(Bunny, toy);
            Room.Walk(Bunny, Room.bed);
            Assert.Equal(ToyState.Removed, toy.state);
            Assert.True(Room.bed.IsSeatEmpty(0));
        }
        Bunny.SetState(AnimalState.Walking);
        Bunny.interact_type = InteractionTypes.StrongSwipe;
        Room.Walk(Bunny, toy);
        Assert.Equal(ToyState.Removed, toy.state);
        Bunny.interact_type = InteractionTypes.None;
        // Puts the trampoline on the animal's cooldown for 5 seconds, so it is refused during that
        // time.
        Bunny.coolDownTimer.StartTimer(toy.gameObject, 5f);
        Room.Walk(Bunny, toy);
        Assert.Equal(ToyState.Removed, toy.state);
        Host.Run(5f);
        // Once the cooldown is over, a trigger sphere collider still stops the ride. Only after it
        // is turned back to a solid collider does the walk start Equipping.
        Bunny.sphereCollider.isTrigger = true;
        Room.Walk(Bunny, toy);
        Assert.Equal(ToyState.Removed, toy.state);
        Bunny.sphereCollider.isTrigger = false;
        Room.Walk(Bunny, toy);
        Assert.Equal(ToyState.Equipping, toy.state);
    }

    [Fact]
    public void TheDetectorHandsAnAnimalToTheCannonFirstThenTheToyThenTheBed()
    {
        BasketballCannon cannon = null;
        CollisionDetector detector = null;
        Room.Build(() =>
        {
            cannon = Room.Toy<BasketballCannon>("Cannon", 0f, Game);
            detector = Room.Detector(Room.Make("Spot", Game).transform);
            detector.basketballCannon = cannon;
            detector.toy = Room.trampoline;
            detector.bed = Room.bed;
        });
        // With the cannon, the trampoline and the bed all set, the cannon takes the animal and the
        // trampoline gets none.
        Host.Trigger("OnTriggerEnter", detector, Bunny.sphereCollider);
        Assert.Same(Bunny, cannon.animal);
        Assert.Null(Room.trampoline.animal);
        detector.basketballCannon = null;
        // Without a cannon, the second animal goes to the trampoline and bed seat 0 stays empty.
        Host.Trigger("OnTriggerEnter", detector, Room.animals[1].sphereCollider);
        Assert.Same(Room.animals[1], Room.trampoline.animal);
        Assert.True(Room.bed.IsSeatEmpty(0));
    }
}
