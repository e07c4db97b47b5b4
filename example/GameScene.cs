// The scene that Unity would load, built as code: every object the scripts need, with the values
// the inspector would give them. The art is left blank.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the playable scene in code and starts it. Load clears the input state, registers Build as
/// scene 0, loads that scene and runs one frame. Build makes every object with the helpers at the
/// bottom: Make creates a named object under an optional parent at a local position, and Label,
/// MakeButton, Bar and Area add the text, buttons, bars and trigger spheres on top of it. Most
/// references go into public fields, mainly on the Game component, so the scripts reach objects
/// through those fields rather than by searching. Several objects start inactive and are reachable
/// afterwards only through the fields set here.
/// </summary>
public static class GameScene
{
    // Where the areas lie on the ground; the post stands at the origin and the chain lets the dog
    // reach 7 units from it. The screen's UI lies at z 20 and beyond.
    public static readonly Vector3 KennelAt = new Vector3(-4, 0, 0), BarkAt = new Vector3(4, 0, 0), DigAt = new Vector3(0, 0, -4),
        BowlAt = new Vector3(-3, 0, 3), BoneAt = new Vector3(3, 0, 3), PuddleAt = new Vector3(0, 0, 4);
    /// <summary>
    /// Given to the camera's intro Animation as its length in Build.
    /// </summary>
    public const float IntroLength = 2f;

    public static void Load()
    {
        // Clears the mouse button and any touches so no input from before the load reaches the new
        // scene.
        Input.mouseButton = false;
        Input.mousePresent = true;
        Input.touches.Clear();
        // Build is registered, not called, so the engine runs it when scene 0 loads; it must be
        // added before LoadScene asks for index 0.
        Engine.AddScene(0, Build);
        Engine.LoadScene(0);
        // The first frame starts the scripts before the player sees the screen.
        Engine.Frame();
    }

    static void Build()
    {
        Make("Ground").layer = LayerMask.NameToLayer("Terrain");
        var post = Make("Post");
        var chain = post.AddComponent<VerletChain>();
        chain.lineLength = 6;

        // The dog starts one unit along z from the post at the origin.
        var dog = Make("Dog", null, new Vector3(0, 0, 1));
        dog.layer = LayerMask.NameToLayer("Dog");
        dog.AddComponent<Rigidbody>();
        dog.AddComponent<Collider>().radius = 0.5f;
        var animator = dog.AddComponent<Animator>();
        // Each state gets a name, a length and the behaviour that runs in it.
        animator.AddState("Sleep", 1f, new OnSleepBehaviour());
        animator.AddState("WakeUp", 1.5f, new SleepBehaviour());
        animator.AddState("Dig", 2f, new DigBehaviour());
        animator.AddState("Eat", 2f, new EatBehaviour());
        animator.AddState("Nothing", 1f, new NothingBehaviour());
        animator.AddState("Bark", 2f, new BarkBehaviour());
        var dog2 = dog.AddComponent<Dog2>();
        dog2.post = post;
        dog2.chainSystem = chain;
        dog2.animator = animator;
        // A child of the dog, so it moves with it; it starts hidden.
        dog2.digDust = Make("DigDust", dog, active: false);

        var camera = Make("Main Camera", null, new Vector3(0, 10, -8));
        camera.tag = "MainCamera";
        // Aims from (0, 10, -8) down at the post.
        camera.transform.LookAt(Vector3.zero, Vector3.up);
        // Every layer bit but the dog's is set, so this camera does not draw the Dog layer; if Dog
        // were layer 9, only bit 9 (512) would be cleared.
        camera.AddComponent<Camera>().cullingMask = ~(1 << dog.layer);
        camera.AddComponent<AmbientSound>();
        var intro = camera.AddComponent<Animation>();
        intro.length = IntroLength;
        intro.clipEvent = "StartFollow";
        // Created disabled, so it does not move the camera during the intro; the intro Animation
        // carries the StartFollow clip event.
        var follow = camera.AddComponent<CameraFollow>();
        follow.dog = dog;
        follow.enabled = false;
        camera.AddComponent<BlurOptimized>();
        camera.AddComponent<Kino.Vignette>();
        camera.AddComponent<AmplifyColorEffect>();
        Make("Title", camera);

        Make("GlobalSettings").AddComponent<GlobalSettings>();
        var game = Make("Game").AddComponent<Game>();
        game.dog = dog;

        // The chained assignment stores the canvas in Game and keeps a local for the children
        // below.
        var canvas = game.canvas = Make("Canvas");
        canvas.AddComponent<GraphicRaycaster>();
        game.progressBars = Make("ProgressBars", canvas, active: false);
        // The three bars sit at z 20, 21 and 22 under a holder that starts inactive, so none shows
        // until it is turned on.
        game.happinessProgressbar = Bar("Happiness", 20, game.progressBars);
        game.hungerProgressbar = Bar("Hunger", 21, game.progressBars);
        game.tirednessProgressbar = Bar("Tiredness", 22, game.progressBars);
        // The overlay image is a child of the tiredness bar, and the Progress component on that
        // bar holds it.
        var overlay = Make("Overlay", game.tirednessProgressbar.gameObject);
        overlay.AddComponent<Image>();
        game.tirednessProgressbar.gameObject.AddComponent<Progress>().image = overlay;

        game.titleScreen = Make("TitleScreen", canvas);
        game.play = MakeButton("Play", game.titleScreen, new Vector3(0, 0, 25), "play");
        var language = Make("Language", game.titleScreen, new Vector3(0, 0, 27));
        game.languageDropdown = language.AddComponent<Dropdown>();
        // The caption is set to the first option by hand.
        game.languageDropdown.options.AddRange(new[] { "Polski", "English" });
        game.languageDropdown.captionText = Label("Caption", language);
        game.languageDropdown.captionText.text = "Polski";

        game.endScreen = Make("EndScreen", canvas, active: false);
        game.died = Label("Died", game.endScreen, "tired");
        game.next = MakeButton("Next", game.endScreen, new Vector3(-4, 0, 25), "next");
        // Unlike Next and Quit, Replay starts hidden.
        game.replay = MakeButton("Replay", game.endScreen, new Vector3(0, 0, 25), "play.again", false);
        game.quit = MakeButton("Quit", game.endScreen, new Vector3(4, 0, 25), "quit");
        game.summaryScreen = Make("SummaryScreen", canvas, active: false);
        Label("Description", game.summaryScreen, "description");
        game.notifications = Make("Notifications", canvas, new Vector3(0, 0, 30));
        Label("Fps", canvas).gameObject.AddComponent<FpsCounter>();

        // A prefab: kept under an inactive holder, so only its copies run.
        var notification = Label("Notification", Make("Prefabs", active: false));
        // Its only state, Show, is also set as the default, so each copy has Show as its starting
        // state.
        var fade = notification.gameObject.AddComponent<Animator>();
        fade.AddState("Show", 3f, new NotificationBehaviour());
        fade.defaultState = "Show";
        game.notificatonPrefab = notification.gameObject;

        // The buttons over the dog's head.
        game.worldCanvas = Make("WorldCanvas", null, new Vector3(0, 1, 2.5f));
        game.worldCanvas.AddComponent<GraphicRaycaster>();
        game.worldCanvas.AddComponent<Billboard>();
        var overDog = game.worldCanvas.AddComponent<FollowDog>();
        overDog.dog = dog;
        // The dog starts at (0, 0, 1); adding this offset gives (0, 1, 2.5), the canvas's start
        // position.
        overDog.offset = new Vector3(0, 1, 1.5f);
        // All five buttons share the canvas origin and start hidden.
        game.eat = MakeButton("Eat", game.worldCanvas, Vector3.zero, "eat", false);
        game.sleep = MakeButton("Sleep", game.worldCanvas, Vector3.zero, "sleep", false);
        game.bark = MakeButton("Bark", game.worldCanvas, Vector3.zero, "bark", false);
        game.dig = MakeButton("Dig", game.worldCanvas, Vector3.zero, "dig", false);
        game.drink = MakeButton("Drink", game.worldCanvas, Vector3.zero, "drink", false);

        Area<SleepTrigger>("Kennel", KennelAt);
        Area<BarkTrigger>("BarkArea", BarkAt);
        Area<DigTrigger>("DigArea", DigAt);
        // The bowl and its food share one spot.
        game.bowl = new[] { Make("Bowl", null, BowlAt), Make("Food", null, BowlAt) };
        var bowlArea = Area<EatTrigger>("BowlArea", BowlAt);
        // Only the bowl area sets its food here; the bone area keeps the field's default.
        bowlArea.food = EatTrigger.Food.BOWL;
        game.bowlArea = bowlArea.gameObject;
        game.bone = Make("Bone", null, BoneAt);
        game.boneArea = Area<EatTrigger>("BoneArea", BoneAt).gameObject;
        var puddle = Make("Puddle", null, PuddleAt);
        puddle.AddComponent<MeshRenderer>();
        var stages = puddle.AddComponent<Puddle>();
        stages.states = new[] { 0f, 0.4f, 0.8f };
        // Parented to the puddle at local zero, so the trigger sits at PuddleAt, and it holds the
        // puddle's stage component.
        Area<PuddleTrigger>("PuddleArea", Vector3.zero, puddle).puddle = stages;

        game.rain = Make("Rain", active: false).AddComponent<ParticleSystem>();
        game.ripples = Make("Ripples").AddComponent<ParticleSystem>();
        game.fireflies = Make("Fireflies", active: false);
        game.fireflyCamera = Make("FireflyCamera", active: false);
        game.fireflyCamera.AddComponent<Camera>();
        game.nightTimeTexture = new Texture();
        game.bezier = Make("DeathCurve").AddComponent<BezierCurve>();
        // The curve starts at the camera's position, (0, 10, -8), and ends at (0, 25, 0); the
        // middle point is left at its defaults.
        game.bezier.points = new[] { new BezierPoint { position = camera.transform.position }, new BezierPoint(), new BezierPoint { position = new Vector3(0, 25, 0) } };

        Make("InputManager").AddComponent<InputManager>().dog = dog;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var o = new GameObject(name);
        // With worldPositionStays false, the position set next is local to the parent; with no
        // parent it is the world position.
        if (parent != null) o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = position;
        o.SetActive(active);
        return o;
    }

    static Text Label(string name, GameObject parent, string key = null)
    {
        var text = Make(name, parent).AddComponent<Text>();
        // A Translate is added only when a key is given; the caption, the counter and the
        // notification get none.
        if (key != null) text.gameObject.AddComponent<Translate>().key = key;
        return text;
    }

    // A button catches taps with an EmptyGraphic and shows its translated label.
    static Button MakeButton(string name, GameObject parent, Vector3 position, string key, bool active = true)
    {
        var o = Make(name, parent, position, active);
        // Each button catches taps over an area 2 wide and 1 high.
        o.AddComponent<EmptyGraphic>().size = new Vector2(2, 1);
        Label(name + "Label", o, key);
        return o.AddComponent<Button>();
    }

    static RectTransform Bar(string name, float z, GameObject parent)
    {
        var bar = Make(name, parent, new Vector3(0, 0, z));
        bar.AddComponent<Image>().size = new Vector2(10, 1);
        // With anchorMax (1, 1) the bar's rect reaches its parent's top right.
        var rect = bar.AddComponent<RectTransform>();
        rect.anchorMax = new Vector2(1, 1);
        return rect;
    }

    /// <summary>
    /// Every area is a trigger sphere of radius 1, so the dog enters it within about a unit of its
    /// centre.
    /// </summary>
    static T Area<T>(string name, Vector3 position, GameObject parent = null) where T : Component, new()
    {
        var area = Make(name, parent, position);
        var collider = area.AddComponent<Collider>();
        collider.isTrigger = true;
        collider.radius = 1;
        return area.AddComponent<T>();
    }
}
