/*
 * Plays the game end to end through the text commands that Program.Run takes, one fresh scene per
 * xUnit fact. The constructor clears the recorded one-shot sounds and the quit flag and then
 * reloads the scene, so every fact starts from the start-up state. Parallel runs are turned off
 * because the facts share static state: Game.instance, GlobalSettings.instance and the engine's
 * object list. Helpers wrap the wait, tap and click commands. The checks read game state,
 * settings, recorded FMOD sounds, and which active Text shows a given string.
 */
using System;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the scene as the start builds it and plays it with the start's commands.
public class GameTests
{
    /// <summary>
    /// Read afresh on each use, so after a scene reload it names the new Game, which the replay
    /// fact relies on.
    /// </summary>
    static Game game => Game.instance;
    static GlobalSettings settings => GlobalSettings.instance;
    static Vector3 dogAt => game.dog.transform.position;

    public GameTests()
    {
        RuntimeManager.oneShots.Clear();
        Application.quitRequested = false;
        GameScene.Load();
    }

    /// <summary>
    /// Commands run one after another in the order given, each finishing before the next starts.
    /// </summary>
    static void Run(params string[] commands) => Array.ForEach(commands, c => Program.Run(c));
    /// <summary>
    /// Invariant formatting keeps the decimal point a dot in any culture, so Wait(0.3f) sends "wait
    /// 0.3" and never "wait 0,3".
    /// </summary>
    static void Wait(float seconds) => Run(FormattableString.Invariant($"wait {seconds}"));
    /// <summary>
    /// Only x and z are sent, because taps land on the ground plane seen top-down; for example, (3,
    /// 0, -1) becomes "tap 3 -1".
    /// </summary>
    static void Tap(Vector3 p) => Run(FormattableString.Invariant($"tap {p.x} {p.z}"));
    /// <summary>
    /// The 2.1-second wait after play puts every later tap after the intro, when taps are taken.
    /// </summary>
    static void Play() => Run("click play", "wait 2.1");
    /// <summary>
    /// Three seconds is long enough for every walk in these facts to finish.
    /// </summary>
    static void WalkTo(Vector3 p) { Tap(p); Wait(3); }
    /// <summary>
    /// The tolerance of 0.15 is a straight-line distance over all three axes.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude <= 0.15f;
    /// <summary>
    /// The match must be exact, and a Text that is inactive anywhere up its tree does not count.
    /// </summary>
    static bool Shows(string text) => Engine.objects.Any(o => o.activeInHierarchy && o.GetComponent<Text>()?.text == text);

    [Fact]
    public void TheLanguageDropdownSwitchesLabelsAndLaterNotifications()
    {
        // The start shows the play label in the default language, and option 1 of the dropdown
        // replaces it.
        Assert.True(Shows("GRAJ"));
        Run("language 1");
        Assert.True(Shows("PLAY"));
        Assert.False(Shows("GRAJ"));
        // Notifications raised after the switch, and the eat button's label, also use the newly
        // chosen language.
        Run("click play", "wait 5");
        Assert.True(Shows("I've heard barking."));
        WalkTo(GameScene.BowlAt);
        Assert.True(Shows("Eat"));
    }

    [Fact]
    public void PlayHidesTheTitleAndAfterTheIntroTheCameraFollowsAndTapsAreTaken()
    {
        var camera = Camera.main;
        var title = camera.transform.GetChild(0).gameObject;
        Run("click play");
        Assert.False(game.titleScreen.activeSelf);
        Assert.Null(camera.GetComponent<BlurOptimized>());
        // This passes once the title object has been destroyed, through the object's bool
        // conversion.
        Assert.False(title);
        Assert.True(game.progressBars.activeSelf);
        // Shift binds tighter than &, so this tests only the Dog layer's bit in the culling mask.
        Assert.NotEqual(0, camera.cullingMask & 1 << LayerMask.NameToLayer("Dog"));
        // The tap comes straight after play, inside the intro, so it is ignored and the dog stays
        // at (0, 0, 1). The same tap three seconds later is taken.
        WalkTo(new Vector3(2, 0, 1));
        Assert.True(Near(dogAt, new Vector3(0, 0, 1)));
        Assert.True(camera.GetComponent<CameraFollow>().enabled);
        WalkTo(new Vector3(2, 0, 1));
        Assert.True(Near(dogAt, new Vector3(2, 0, 1)));
    }

    [Fact]
    public void ATapWalksTheDogThereWhileItTiresAndTheCameraFollows()
    {
        Play();
        var camera = Camera.main.transform.position;
        var target = new Vector3(3, 0, -1);
        Tap(target);
        Wait(0.3f);
        // The tiredness bar's image alpha is at 1 while a walk is under way.
        Assert.Equal(1f, game.tirednessProgressbar.GetComponent<Progress>().image.GetComponent<Image>().material.GetFloat("_Alpha"));
        Wait(2);
        Assert.True((dogAt - target).magnitude <= 0.1f);
        Assert.Equal(0, game.dog.GetComponent<Rigidbody>().velocity.magnitude);
        // A two-second walk costs only a little, so tiredness ends below 1 but above 0.99.
        Assert.InRange(settings.currentTiredness, 0.99f, 0.9999f);
        Assert.Contains("event:/SFX/Dog/Chain", RuntimeManager.oneShots);
        Assert.NotEqual(camera, Camera.main.transform.position);
        // The world canvas keeps the offset (0, 1, 1.5) from the dog while it moves.
        Assert.True(Near(game.worldCanvas.transform.position, dogAt + new Vector3(0, 1, 1.5f)));
    }

    [Fact]
    public void TheChainPullsFarTapsInAndTheDogRunsOnlyWhenRested()
    {
        Play();
        var body = game.dog.GetComponent<Rigidbody>();
        Tap(new Vector3(-15, 0, -15));
        Wait(0.1f);
        // A fully rested dog runs at 6, and 6 × 0.75 gives the 4.5 checked next. At 0.55 the speed
        // is 3, not 6 × 0.55 = 3.3.
        Assert.Equal(6, body.velocity.magnitude, 1);
        settings.currentTiredness = 0.75f;
        Wait(0.1f);
        Assert.Equal(4.5, body.velocity.magnitude, 1);
        settings.currentTiredness = 0.55f;
        Wait(0.1f);
        Assert.Equal(3, body.velocity.magnitude, 1);
        Wait(3);
        // (-7, 0, -7) × 1/√2 is about (-4.95, 0, -4.95), seven units from the origin in the tap's
        // direction. So a tap at (-15, 0, -15), beyond the chain's reach, ends at that distance.
        Assert.True(Near(dogAt, new Vector3(-7, 0, -7) * (1 / MathF.Sqrt(2))));
        // A tiredness just above 0.25, lowered by a one-step walk, is enough to bring up the tired
        // notification.
        settings.currentTiredness = 0.2505f;
        WalkTo(dogAt + new Vector3(1, 0, 1));
        Assert.True(Shows("Jestem bardzo zmęczony."));
    }

    [Fact]
    public void TheChainSoundsWhenTheDogSetsOffOrTurnsSharplyOnly()
    {
        Play();
        settings.currentTiredness = 0.5f;
        Tap(new Vector3(0, 0, 7));
        Wait(1.05f);
        // Tapping the same target again mid-walk keeps the heading, so no second chain sound
        // plays.
        Tap(new Vector3(0, 0, 7));
        Assert.Single(RuntimeManager.oneShots, "event:/SFX/Dog/Chain");
        // A tap square to the current heading counts as a sharp turn and sounds the chain once
        // more.
        Tap(dogAt + new Vector3(3, 0, 0));
        Assert.Equal(2, RuntimeManager.oneShots.Count(s => s == "event:/SFX/Dog/Chain"));
    }

    [Fact]
    public void TapsOnTheUiAreNotTakenAndTheButtonsCatchThemWithoutDrawing()
    {
        Play();
        WalkTo(GameScene.DigAt);
        var at = dogAt;
        var button = game.dig.GetComponent<EmptyGraphic>();
        // A tap on the dig button's position falls on a UI graphic, so the dog does not move.
        WalkTo(button.transform.position);
        Assert.True(Near(dogAt, at));
        WalkTo(new Vector3(0, 0, 20));
        Assert.True(Near(dogAt, at));
        // EmptyGraphic catches taps but emits no vertices, while an Image draws the stub's plain
        // quad of four.
        Assert.Equal(0, button.vertexCount);
        Assert.Equal(4, game.happinessProgressbar.GetComponent<Image>().vertexCount);
    }

    [Fact]
    public void NeedsDrainIntoTheBarsAndAnEmptyOneEndsTheGame()
    {
        Play();
        Assert.InRange(settings.currentHappiness, 0.99f, 0.9999f);
        Assert.InRange(settings.currentHunger, 0.99f, 0.9999f);
        // Each bar's anchorMax.x equals its need's value exactly.
        Assert.Equal(settings.currentHappiness, game.happinessProgressbar.anchorMax.x);
        Assert.Equal(settings.currentHunger, game.hungerProgressbar.anchorMax.x);
        Assert.Equal(settings.currentTiredness, game.tirednessProgressbar.anchorMax.x);
        // 0.0001 happiness drains to zero within 0.1 seconds, which ends the game.
        settings.currentHappiness = 0.0001f;
        Wait(0.1f);
        Assert.True(game.endScreen.activeSelf);
        Assert.False(game.progressBars.activeSelf);
        Assert.Equal("Sleep", game.dog.GetComponent<Animator>().state);
        var camera = Camera.main.transform.position;
        Wait(2);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.InRange(Camera.main.GetComponent<Kino.Vignette>().intensity, 0.49f, 0.51f);
        // The replay button is still hidden about 2.1 seconds after the end and shows by about 4.2
        // seconds.
        Assert.False(game.replay.gameObject.activeSelf);
        Wait(2.1f);
        Assert.True(game.replay.gameObject.activeSelf);
    }

    [Fact]
    public void EatingFeedsTheDogAndClearsThatFoodAndItsArea()
    {
        Play();
        settings.currentHunger = 0.5f;
        WalkTo(GameScene.BowlAt);
        var hunger = settings.currentHunger;
        Run("click eat", "wait 2.1");
        Assert.True(Shows("Czuję się lepiej."));
        // Needs drain during the 2.1-second wait, so the gain from eating comes out just under
        // 0.25.
        Assert.InRange(settings.currentHunger - hunger, 0.24f, 0.25f);
        Assert.False(game.bowlArea.activeSelf);
        Assert.All(game.bowl, bowl => Assert.False(bowl.activeSelf));
        Assert.False(game.eat.gameObject.activeSelf);
        Assert.True(game.bone.activeSelf);
        WalkTo(GameScene.BoneAt);
        Run("click eat", "wait 2.1");
        Assert.False(game.bone.activeSelf);
        Assert.False(game.boneArea.activeSelf);
    }

    [Fact]
    public void WhereTwoAreasMeetOnlyTheFirstOnesButtonShows()
    {
        Play();
        // Moving the bowl area onto the puddle makes the two areas overlap, and the bowl area's
        // eat button wins over drink.
        game.bowlArea.transform.position = GameScene.PuddleAt;
        WalkTo(GameScene.PuddleAt);
        Assert.True(game.eat.gameObject.activeSelf);
        Assert.False(game.drink.gameObject.activeSelf);
    }

    [Fact]
    public void SleepingInTheKennelRestsTheDogWhichThenWalksAgain()
    {
        Play();
        settings.currentTiredness = 0.5f;
        WalkTo(GameScene.KennelAt);
        var tiredness = settings.currentTiredness;
        // Both canvases hide during sleep and the vignette is full.
        Run("click sleep", "wait 2");
        Assert.False(game.canvas.activeSelf);
        Assert.False(game.worldCanvas.activeSelf);
        Assert.Equal(1f, Camera.main.GetComponent<Kino.Vignette>().intensity);
        Wait(5.2f);
        Assert.True(game.canvas.activeSelf);
        // After about 7.2 seconds the canvas is back and tiredness has risen by just under 0.5.
        Assert.InRange(settings.currentTiredness - tiredness, 0.49f, 0.5f);
        Wait(1.5f);
        Assert.True(Shows("Czuję się lepiej."));
        WalkTo(new Vector3(-2, 0, 2));
        Assert.True(Near(dogAt, new Vector3(-2, 0, 2)));
    }

    [Fact]
    public void ATiredDogLiesDownWhenItStopsStaysDownAfterTooShortASleepAndATapWakesIt()
    {
        Play();
        settings.currentTiredness = 0.3f;
        // At 0.3 tiredness the dog lies down as soon as it reaches the kennel. A renew of 0.1
        // makes the sleep too short to get it up again.
        settings.sleepRenewPercent = 0.1f;
        Tap(GameScene.KennelAt);
        Wait(1.6f);
        var animator = game.dog.GetComponent<Animator>();
        Assert.Equal("Sleep", animator.state);
        Run("click sleep", "wait 7.1");
        Assert.True(Shows("Czuję się lepiej."));
        Assert.InRange(settings.currentTiredness, 0.39f, 0.4f);
        var at = dogAt;
        Tap(new Vector3(-2, 0, 2));
        // A tap first plays the waking animation. The dog stays put for about a second and only
        // then walks.
        Assert.Equal("WakeUp", animator.state);
        Wait(1);
        Assert.True(Near(dogAt, at));
        Wait(2);
        Assert.True(Near(dogAt, new Vector3(-2, 0, 2)));
    }

    [Fact]
    public void ABarkAfterADistantOneIsAnsweredOnceAndOnlyInTime()
    {
        Play();
        settings.currentHappiness = 0.5f;
        WalkTo(GameScene.BarkAt);
        var happiness = settings.currentHappiness;
        Run("click bark", "wait 2.1");
        Assert.True(Shows("Czuję się lepiej."));
        // A bark that answers the distant one raises happiness by about 0.4 and plays the bark
        // sound.
        Assert.InRange(settings.currentHappiness - happiness, 0.39f, 0.4f);
        Assert.Contains("event:/SFX/Dog/Burk", RuntimeManager.oneShots);
        happiness = settings.currentHappiness;
        Run("click bark", "wait 2.1");
        Assert.True(Shows("Nikt nie odpowiedział."));
        // A second bark gets no answer and earns only about 0.05.
        Assert.InRange(settings.currentHappiness - happiness, 0.04f, 0.05f);
        // With a one-second answer window, waiting 2.2 seconds lets the window close before the
        // third bark, so it too earns only the small gain.
        settings.timeForBarkAnswer = 1;
        Wait(2.2f);
        happiness = settings.currentHappiness;
        Run("click bark", "wait 2.1");
        Assert.InRange(settings.currentHappiness - happiness, 0.04f, 0.05f);
    }

    [Fact]
    public void DiggingTiresTheDogAndFindsABoneOrNothing()
    {
        Play();
        // A boneChance of 1 forces the dig to find a bone, and 0 below forces it to find nothing.
        settings.boneChance = 1;
        settings.currentHunger = 0.5f;
        WalkTo(GameScene.DigAt);
        var tiredness = settings.currentTiredness;
        var hunger = settings.currentHunger;
        Run("click dig", "wait 0.6");
        // Digging costs 0.1 tiredness within 0.6 seconds and raises dust and the dig sound.
        Assert.InRange(tiredness - settings.currentTiredness, 0.0999f, 0.1001f);
        Assert.True(game.dog.GetComponent<Dog2>().digDust.activeSelf);
        Assert.Contains("event:/SFX/Dog/Dig", RuntimeManager.oneShots);
        Wait(1.5f);
        Assert.True(Shows("Znalazłem kość!"));
        Wait(2);
        // The bone found then feeds the dog by just under 0.25.
        Assert.InRange(settings.currentHunger - hunger, 0.23f, 0.25f);
        settings.boneChance = 0;
        Run("click dig", "wait 2.1");
        Assert.True(Shows("Nic tu nie ma."));
        Wait(1);
        // After digging the dog walks again normally.
        WalkTo(new Vector3(2, 0, -4));
        Assert.True(Near(dogAt, new Vector3(2, 0, -4)));
    }

    [Fact]
    public void ADigThatSpendsTheLastOfTheBarEndsTheGame()
    {
        Play();
        // 0.08 is less than the dig's cost of 0.1, so the bar stops at exactly 0 and the game
        // ends.
        settings.currentTiredness = 0.08f;
        WalkTo(GameScene.DigAt);
        Run("click dig", "wait 0.1");
        Assert.Equal(0, settings.currentTiredness);
        Assert.True(game.endScreen.activeSelf);
    }

    [Fact]
    public void DrinkingShrinksThePuddleUntilItsLastStage()
    {
        Play();
        settings.currentHunger = 0.5f;
        WalkTo(GameScene.PuddleAt);
        var puddle = Engine.objects.Select(o => o.GetComponent<Puddle>()).First(p => p != null);
        var hunger = settings.currentHunger;
        Run("click drink");
        // Drinking feeds the dog at once, by just under 0.2, and moves the puddle one stage on.
        Assert.InRange(settings.currentHunger - hunger, 0.19f, 0.2f);
        Assert.Equal(1, puddle.currentState);
        Wait(1.1f);
        Assert.True(Shows("Czuję się lepiej."));
        Run("click drink", "wait 1.1");
        Assert.Equal(2, puddle.currentState);
        // Stage 2 is the puddle's last, so the drink button hides.
        Assert.False(game.drink.gameObject.activeSelf);
    }

    [Fact]
    public void DistantBarksComeEveryFewSecondsOfPlay()
    {
        Play();
        Wait(3);
        Assert.True(Shows("Słyszałem szczekanie."));
        Wait(5);
        // Two distant barks play within the eight seconds after the intro.
        Assert.Equal(2, RuntimeManager.oneShots.Count(s => s == "event:/SFX/Atmo/distBurking"));
    }

    [Fact]
    public void RainComesThenNightAndAfterTheRainTheFireflies()
    {
        Play();
        Wait(43);
        Assert.True(game.rain.gameObject.activeSelf);
        // By 74 seconds the rain is at full strength: 200 drops, 50 ripples, and both FMOD
        // parameters at 1.
        Wait(31);
        Assert.Equal(200f, game.rain.emission.rateOverTime.constant);
        Assert.Equal(50f, game.ripples.emission.rateOverTime.constant);
        Assert.Equal(1f, RuntimeManager.instances.Last(i => i.path == "event:/SFX/atmo/Rain").parameters["rainInt"]);
        Assert.Equal(1f, RuntimeManager.instances.Last(i => i.path == "event:/SFX/atmo/Birds").parameters["birdsInt"]);
        var colour = Camera.main.GetComponent<AmplifyColorEffect>();
        // The night look-up texture is set for blending, and by 149 seconds it is fully blended
        // in, the rain has gone and the fireflies show.
        Assert.Same(game.nightTimeTexture, colour.LutBlendTexture);
        Wait(75);
        Assert.Equal(1f, colour.BlendAmount);
        Assert.False(game.rain.gameObject.activeSelf);
        Assert.True(game.fireflies.activeSelf);
        Assert.True(game.fireflyCamera.activeSelf);
    }

    [Fact]
    public void NextShowsTheSummaryAndQuitQuits()
    {
        Play();
        settings.currentHunger = 0;
        // Zero hunger ends the game within 0.1 seconds. Quit only raises the quit flag, so the
        // next command still runs.
        Run("wait 0.1", "click quit");
        Assert.True(Application.quitRequested);
        Run("click next");
        Assert.False(game.endScreen.activeSelf);
        // The summary text comes from the translations under the key "description".
        Assert.True(Shows(game.translations.Get("description")));
    }

    [Fact]
    public void PlayAgainStopsTheAmbientSoundsAndLoadsTheSceneAfresh()
    {
        // The last three FMOD instances made at load are the looping ambient sounds. Replay stops
        // them.
        var sounds = RuntimeManager.instances.TakeLast(3).ToList();
        Assert.Equal(new[] { "event:/SFX/atmo/Birds", "event:/SFX/atmo/Rain", "event:/Soundtrack/guitar" }, sounds.Select(s => s.path));
        Assert.All(sounds, s => Assert.True(s.playing));
        Play();
        var first = game;
        settings.currentHunger = 0;
        // 4.2 seconds lets the replay button appear first. The reload brings a new Game and resets
        // hunger to 1.
        Run("wait 4.2", "click replay");
        Assert.All(sounds, s => Assert.False(s.playing));
        Assert.NotSame(first, game);
        Assert.True(game.titleScreen.activeSelf);
        Assert.Equal(1f, settings.currentHunger);
    }

    [Fact]
    public void NotificationsAppearUnderTheListAndGoWhenTheirAnimationEnds()
    {
        Play();
        Wait(3);
        var notification = game.notifications.transform.GetChild(0).gameObject;
        Assert.Equal("Słyszałem szczekanie.", notification.GetComponent<Text>().text);
        Wait(3);
        // The notification object has been destroyed once its animation ends, so its bool
        // conversion is false.
        Assert.False(notification);
        Assert.False(Shows("Słyszałem szczekanie."));
    }

    [Fact]
    public void TheFpsCounterCountsEachSecondAndTheBillboardTurnsToTheCamera()
    {
        Wait(1);
        // No play is needed for this check. The counter reads 64 after one second, so the engine
        // steps 64 frames per simulated second, and the touch fact's wait of 1/64 second is one
        // frame.
        Assert.True(Shows("64 fps"));
        Assert.True(Near(game.worldCanvas.transform.forward, Camera.main.transform.forward));
    }

    [Fact]
    public void OnTouchDevicesATouchEndStopsTheDogsBody()
    {
        Play();
        Tap(new Vector3(0, 0, -6));
        // With no mouse present the game reads touches, and a touch in its Ended phase stops the
        // body within that one frame.
        Input.mousePresent = false;
        Input.touches.Add(new Touch { position = new Vector2(0, 20), phase = TouchPhase.Ended });
        Wait(1 / 64f);
        Assert.Equal(0, game.dog.GetComponent<Rigidbody>().velocity.magnitude);
    }
}
