// The start. Unity would load the room's scene and run its scripts; here Room builds the room in
// code, as its scene holds it, and Main plays the engine's part on the stand-in loop (Host):
// it steps frames, sends the trigger messages physics would send and sets touches on Input.
using System;
using System.Collections.Generic;
using CalneNor;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a small room of game objects in code, then drives it through a scripted run that prints
/// only what changes. Room.Build creates the World, camera, UI, coins bar, sounds, two animals, a
/// one-seat bed and a trampoline inside Host.Load. It keeps those pieces in static fields that the
/// later Room helpers and Program read. Main branches on whether a Coins key was already saved. A
/// first run sends the bunny to bed, bounces the kitten, taps the trash and leaves the kitten in
/// bed; a resumed run waits for the restored seat to empty. RunUntil alternates Host.Step with
/// Watch.
/// </summary>
public static class Room
{
    /// <summary>
    /// Build sets these, and every other static member reads them, so they stay null until the
    /// Host.Load body has run.
    /// </summary>
    public static World world;
    public static Camera camera;
    public static CoinsBar coinsBar;
    public static BedBehaviour bed;
    public static ToyTrampoline trampoline;
    public static BaseAnimalBehaviour[] animals;
    public static GameObject curves;
    public static Transform ui;

    /// <summary>Builds the room: World and its camera, UI, coins bar, shop and trash, the sound
    /// controller, input, two animals, a bed with one seat and a trampoline.</summary>
    public static void Build(Action more = null)
    {
        // Everything is created inside this callback, and more runs at its very end, after every
        // piece below exists.
        Host.Load(() =>
        {
            // Input runs first each frame, as the project's script order would have it.
            InputManager input = Make("Input", null).AddComponent<InputManager>();
            // The camera stands at z -10, behind the room objects placed at z 0 that ScreenPoint
            // projects through it.
            camera = Make("Main Camera", null, 0f, 0f, -10f).AddComponent<Camera>();
            // The input manager reaches the camera's movement component through camMov, so the
            // movement component lives on the camera object itself.
            input.camMov = camera.gameObject.AddComponent<CameraMovement>();
            Transform game = Make("Game", null).transform;
            curves = Make("Curves", null);
            curves.AddComponent<AnimationCurvesPrefab>();

            GameObject canvas = Make("UI", null);
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
            ui = canvas.transform;
            GameObject bar = Make("CoinsBar", ui, 1150f, 680f);
            coinsBar = bar.AddComponent<CoinsBar>();
            coinsBar.image = bar.AddComponent<Image>();
            coinsBar.text = bar.AddComponent<Text>();
            // The color lerp is pointed at the same Image the coins bar shows, so both act on one
            // component.
            coinsBar.lerpColor = bar.AddComponent<LerpColor>();
            coinsBar.lerpColor.image = coinsBar.image;
            coinsBar.lerpScale = bar.AddComponent<LerpScale>();
            // The button animation reads its curves from the Curves object made above, so Curves
            // has to exist before this line.
            bar.AddComponent<UIAnimatedButton>().curvesPrefab = curves;
            bar.AddComponent<Button>();

            SoundController sound = Make("Sounds", null).AddComponent<SoundController>();
            List<AudioClip> clips = new List<AudioClip>();
            // Makes one named clip per Sounds member in value order, so clips ends up with 16
            // entries, the first named AnimalSleeping.
            foreach (Sounds s in Enum.GetValues(typeof(Sounds)))
            {
                clips.Add(new AudioClip { name = s.ToString() });
            }
            sound.clips = clips.ToArray();

            world = Make("World", null).AddComponent<World>();
            // World gets the camera, the Game parent, the coins bar and the canvas, all built
            // earlier in this callback.
            world.gameCamera = camera;
            world.gameParent = game;
            world.sceneCoinsBar = coinsBar;
            world.sceneUiContainer = canvas;
            world.prefabCoin = Host.NewPrefab("Coin");
            world.prefabCoin.AddComponent<Coin>();
            world.poofFX = Host.NewPrefab("Poof");
            GameObject paper = Host.NewPrefab("PaperTrash");
            paper.AddComponent<BoxCollider2D>();
            paper.AddComponent<TrashBehaviour>();
            world.trashPrefabs = new[] { paper, paper };
            // Seeds one trash record whose y is set to the floor height for z 0, the same height
            // Animal gives the animals.
            world.listTrash.list.Add(new TrashData(1.5f, 0f, 1, 25) { y = World.GetYFromZ(0f) });
            world.shopController = Make("Shop", ui).AddComponent<ShopController>();
            // Two items priced 10 and 100, each with a CanvasGroup on its own UI child, named
            // Item10 and Item100.
            world.shopController.items = new[] { Item(10), Item(100) };
            world.somethingToBuy = Make("SomethingToBuy", ui);

            // The bunny gets id 1 at x -2 and the kitten id 2 at x 2.5; Main reads them back as
            // animals[0] and animals[1].
            animals = new[] { Animal(1, "Bunny", -2f, game), Animal(2, "Kitten", 2.5f, game) };
            world.animals.AddRange(animals);

            // The bed is sized for one seat: one timer, one seat point 0.2 above it and a one-slot
            // animals array. Watch reads timers[0], and Main reads animals[0] and seat 0.
            bed = Make("Bed", game, -5f, -1.5f).AddComponent<BedBehaviour>();
            bed.hoverFeedback = Hover(bed.transform);
            Timer timer = Make("Timer", bed.transform, 0f, 1.5f).AddComponent<Timer>();
            timer.text = timer.gameObject.AddComponent<Text>();
            bed.timers = new[] { timer };
            bed.animalPositions = new[] { Make("Seat", bed.transform, 0f, 0.2f).transform };
            bed.animals = new BaseAnimalBehaviour[1];
            // This detector child is what Walk looks for when it sends the trigger message for the
            // bed.
            Detector(bed.transform).bed = bed;

            // The trampoline stands at x 5 with jumpCount 3 and an Animator of its own.
            trampoline = Toy<ToyTrampoline>("Trampoline", 5f, game);
            trampoline.jumpCount = 3;
            trampoline.animator = trampoline.gameObject.AddComponent<Animator>();
            if (more != null)
            {
                more();
            }
        });
    }

    /// <summary>
    /// Creates a named object under parent, or at the root when parent is null. Because SetParent
    /// is called with worldPositionStays false, x, y and z stay local to the parent, so
    /// Make("Seat", bed, 0, 0.2) lands 0.2 above the bed.
    /// </summary>
    public static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Needs ui to be set already, since the CanvasGroup object is made under it; Build assigns ui
    /// before it calls Item.
    /// </summary>
    static ShopItem Item(int price)
    {
        return new ShopItem { price = price, canvasGroup = Make("Item" + price, ui).AddComponent<CanvasGroup>() };
    }

    /// <summary>
    /// Puts the animal on the floor line for z 0 and adds the Rigidbody, SphereCollider and
    /// BaseAnimationList that BaseAnimalBehaviour.Awake fetches. The skeleton is assigned before
    /// the behaviour is added, because its Awake initializes that skeleton.
    /// </summary>
    public static BaseAnimalBehaviour Animal(int id, string name, float x, Transform parent)
    {
        GameObject go = Make(name, parent, x, World.GetYFromZ(0f));
        Make("Sprite", go.transform);
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>();
        BaseAnimationList list = go.AddComponent<BaseAnimationList>();
        list.skeleton = go.AddComponent<SkeletonAnimation>();
        BaseAnimalBehaviour animal = go.AddComponent<BaseAnimalBehaviour>();
        // The id goes on the AnimalData instance the behaviour already created in its field
        // initializer.
        animal.animalData.id = id;
        return animal;
    }

    /// <summary>A hover child: the feedback, its 2D collider and the scale it pulses.</summary>
    public static HoverFeedback Hover(Transform parent)
    {
        // The 2 by 2 box collider makes the child touchable, and its LerpScale is what
        // HoverFeedback.Update starts while a touch lasts.
        GameObject go = Make("Hover", parent);
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        HoverFeedback hover = go.AddComponent<HoverFeedback>();
        hover.lerpScale = go.AddComponent<LerpScale>();
        return hover;
    }

    /// <summary>A trigger child that hands the animals touching it to a toy, bed or cannon.</summary>
    public static CollisionDetector Detector(Transform parent)
    {
        GameObject go = Make("Detector", parent);
        // As a trigger, the sphere reports overlaps instead of blocking; Walk sends OnTriggerEnter
        // to this child.
        go.AddComponent<SphereCollider>().isTrigger = true;
        return go.AddComponent<CollisionDetector>();
    }

    /// <summary>A toy with its tap collider, hover child, snap point and detector.</summary>
    public static T Toy<T>(string name, float x, Transform parent) where T : ToyBase
    {
        // Every toy stands at y -1.5 at the given x.
        GameObject go = Make(name, parent, x, -1.5f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        go.AddComponent<SphereCollider>();
        T toy = go.AddComponent<T>();
        // The 3D sphere added above is stored as toyCollider; the 2D box is the separate tap area.
        toy.toyCollider = go.GetComponent<SphereCollider>();
        toy.hoverFeedback = Hover(go.transform);
        // The snap point sits 0.5 above the toy's origin.
        toy.toySnapPosition = Make("Snap", go.transform, 0f, 0.5f).transform;
        Detector(go.transform).toy = toy;
        return toy;
    }

    /// <summary>What physics sends when the animal walks into the target's detector trigger.</summary>
    public static void Walk(BaseAnimalBehaviour animal, Component target)
    {
        // Iterating a Transform visits only its direct children, so the detector has to be an
        // immediate child, as Detector makes it. Each such child gets one OnTriggerEnter with the
        // animal's sphere collider.
        foreach (Transform child in target.transform)
        {
            if (child.GetComponent<CollisionDetector>() != null)
            {
                Host.Trigger("OnTriggerEnter", child, animal.sphereCollider);
            }
        }
    }

    /// <summary>
    /// Drops the depth that WorldToScreenPoint returns in z and keeps the pixel x and y for
    /// touches.
    /// </summary>
    public static Vector2 ScreenPoint(Vector3 worldPoint)
    {
        Vector3 s = camera.WorldToScreenPoint(worldPoint);
        return new Vector2(s.x, s.y);
    }

    /// <summary>A finger down and up on the world point, a frame each.</summary>
    public static void Tap(Vector3 worldPoint)
    {
        // The point is projected again for each phase, and the step after each one puts Began and
        // Ended on separate frames.
        Host.Touch(0, ScreenPoint(worldPoint), TouchPhase.Began);
        Host.Step();
        Host.Touch(0, ScreenPoint(worldPoint), TouchPhase.Ended);
        Host.Step();
    }
}

public static class Program
{
    /// <summary>
    /// Holds the last text reported per watched key; Report compares against it so it prints only
    /// changes.
    /// </summary>
    static Dictionary<string, string> seen = new Dictionary<string, string>();

    /// <summary>
    /// Prints line, stamped with game time to one decimal, only when what is new or now differs
    /// from its stored text. For example, states Walking, Walking, InBed print two lines.
    /// </summary>
    static void Report(string what, string now, string line)
    {
        string before;
        if (!seen.TryGetValue(what, out before) || before != now)
        {
            seen[what] = now;
            Console.WriteLine("[" + Time.time.ToString("F1") + "s] " + line);
        }
    }

    static void Watch()
    {
        foreach (BaseAnimalBehaviour a in Room.animals)
        {
            // Builds text such as "InBed, bed Equipped, asleep". The bed part appears unless the
            // state is Empty, and "asleep" appears only together with Equipped.
            string s = a.State + (a.animalBedState == AnimalBedState.Empty ? "" : ", bed " + a.animalBedState) + (a.isSleeping && a.animalBedState == AnimalBedState.Equipped ? ", asleep" : "");
            Report(a.name, s, a.name + ": " + s);
            float z = a.transform.eulerAngles.z;
            // Euler z comes back in 0 to 360, so an angle within 5 degrees of upright on either
            // side, such as 3 or 358, counts as upright.
            bool flipping = z > 5f && z < 355f;
            Report(a.name + "flip", flipping.ToString(), flipping ? a.name + " flips in the air" : a.name + " is upright");
        }
        Report("trampoline", Room.trampoline.state.ToString(), "Trampoline: " + Room.trampoline.state);
        // Counts the Coin components currently in the scene.
        int flying = UnityEngine.Object.FindObjectsOfType<Coin>().Length;
        Report("flying", flying.ToString(), flying + " coin(s) flying to the bar");
        Report("coins", Room.coinsBar.value.ToString(), "Coins bar shows " + Room.coinsBar.value + " (saved: " + SavedData.GetInt("Coins") + ")");
        Timer timer = Room.bed.timers[0];
        // The timer text is read only while its object is active; a hidden timer yields "", which
        // reports as hidden.
        string left = timer.gameObject.activeSelf ? timer.text.text : "";
        Report("timer", left, left == "" ? "Bed timer hidden" : "Bed timer: " + left + " s left");
    }

    /// <summary>
    /// Steps frames until seconds of game time pass or done returns true, checking done before each
    /// step. With () =&gt; false it simply waits the whole span.
    /// </summary>
    static void RunUntil(float seconds, Func<bool> done)
    {
        float end = Time.time + seconds;
        while (Time.time < end && !done())
        {
            Host.Step();
            Watch();
        }
    }

    static void Main()
    {
        Console.WriteLine("Saved state lives in " + Application.persistentDataPath);
        // Read before the room is built, so it reflects only what an earlier run left in
        // PlayerPrefs.
        bool resumed = PlayerPrefs.HasKey("Coins");
        Room.Build();
        // One step after building lets the objects run a first frame before the first Watch.
        Host.Step();
        Watch();
        Console.WriteLine("Platform bridge: " + TORVILOR.WJUtils.Instance.GetType().Name + "; trash in the room: " + Room.world.listTrash.list.Count);
        BaseAnimalBehaviour bunny = Room.animals[0];
        BaseAnimalBehaviour kitten = Room.animals[1];
        if (resumed)
        {
            Console.WriteLine("Second run: coins, trash and the bed seat come from the saved state.");
            // Seat 0 is the bed's only seat, and it holds an animal only if one was restored.
            BaseAnimalBehaviour sleeper = Room.bed.animals[0];
            Console.WriteLine(sleeper != null ? sleeper.name + " is still asleep in the bed" : "The bed is empty: its timer had run out");
            // A resumed run ends once the seat is empty and both animals walk, or after 30 s of
            // game time.
            RunUntil(30f, () => Room.bed.IsSeatEmpty(0) && bunny.State == AnimalState.Walking && kitten.State == AnimalState.Walking);
            return;
        }

        Console.WriteLine("-- Bunny walks into the bed");
        Room.Walk(bunny, Room.bed);
        // Waits up to 30 s for the bunny's bed stay to finish: the bunny walks again and seat 0 is
        // empty.
        RunUntil(30f, () => bunny.State == AnimalState.Walking && Room.bed.IsSeatEmpty(0));

        Console.WriteLine("-- Kitten walks onto the trampoline");
        Room.Walk(kitten, Room.trampoline);
        // A fixed 1.5 s wait with no exit condition, before the tap.
        RunUntil(1.5f, () => false);
        Console.WriteLine("-- A tap on the trampoline");
        // Seeding Unity's Random with 3 makes the random draws after this point repeat from run to
        // run.
        UnityEngine.Random.InitState(3);
        Room.Tap(Room.trampoline.transform.position);
        RunUntil(30f, () => kitten.State == AnimalState.Walking);

        Console.WriteLine("-- A tap on the trash");
        // Taps where the first trash record's object stands.
        Room.Tap(Room.world.listTrash.list[0].go.transform.position);
        RunUntil(2f, () => false);
        Console.WriteLine("Trash left: " + Room.world.listTrash.list.Count + "; balance saved: " + SavedData.GetInt("Coins"));

        Console.WriteLine("-- Kitten walks into the bed and the game closes while it sleeps");
        Room.Walk(kitten, Room.bed);
        // Main ends 3 s after the kitten enters while it still holds the seat; the next run's
        // resumed branch reads that seat through Room.bed.animals[0].
        RunUntil(3f, () => false);
        Console.WriteLine("Run the example again to see the saved state restored.");
    }
}
