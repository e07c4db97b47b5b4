/*
 * Runs a single-scene dog survival game. A small translation table supplies the UI text, and the
 * Game component runs a state machine (START, WALKING, one busy state per action, DEAD) that gates
 * the actions. Most action buttons start work only while WALKING: they switch state, hide the
 * world canvas and hand the animation to Dog2, whose finish callbacks return the state to WALKING
 * and apply rewards. Each frame, Update drains the stats stored on the GlobalSettings singleton,
 * redraws the bars, shows one contextual button from the trigger flags, schedules rain, night and
 * distant barks, and ends the game when any stat reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using ProgressBar = UnityEngine.RectTransform;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds a key-to-text table for each language plus the active language. Init must run before Get,
/// because Get indexes both dictionaries directly and throws KeyNotFoundException for an unknown
/// key.
/// </summary>
public class LanguageManager
{
	Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>> ();
	/// <summary>
	/// Polish is the default, which matches dropdown index 0 in SetLanguage.
	/// </summary>
	string currentLanguage = "pl";
	/// <summary>
	/// Kept as a set, so a Translate registered twice is still notified only once per change.
	/// </summary>
	HashSet<Translate> listeners = new HashSet<Translate>();

	/// <summary>
	/// Both tables carry the same keys; a key added to only one language makes Get throw once that
	/// language is active.
	/// </summary>
	public void Init ()
	{
		translations ["en"] = new Dictionary<string, string> ();
		translations ["pl"] = new Dictionary<string, string> ();

		translations ["en"]["play"] = "PLAY";
		translations ["en"]["dig"] = "Dig";
		translations ["en"]["sleep"] = "Sleep";
		translations ["en"]["drink"] = "Drink";
		translations ["en"]["eat"] = "Eat";
		translations ["en"]["bark"] = "Bark";
		translations ["en"]["tired"] = "You are too tired to do anything.";
		translations ["en"]["next"] = "NEXT";
		translations ["en"]["play.again"] = "PLAY AGAIN";
		translations ["en"]["quit"] = "QUIT";
		translations ["en"]["found.bone"] = "I have found a bone!";
		translations ["en"]["nothing.here"] = "There's nothing here.";
		translations ["en"]["feel.better"] = "I feel better.";
		translations ["en"]["am.tired"] = "I am very tired.";
		translations ["en"]["heard.bark"] = "I've heard barking.";
		translations ["en"]["no.answer"] = "Nobody answered.";
		translations ["en"]["description"] = "Every year in Poland there are bout 3 thousand interventions because of the Animal Protection Act violations regarding to dog living condtidions. Most of them are due to keeping a dog on a chain. \n\nCurrently there is a campaign \"Break the chains\" held in Poland, which illegalizes the right to keep a dog on a chain. \n\nThe petition can be signed on a webpage of Otoz animals http://zrywamylancuchy.otoz.pl/";

		translations ["pl"]["play"] = "GRAJ";
		translations ["pl"]["dig"] = "Kop";
		translations ["pl"]["sleep"] = "Śpij";
		translations ["pl"]["drink"] = "Pij";
		translations ["pl"]["eat"] = "Jedz";
		translations ["pl"]["bark"] = "Szczekaj";
		translations ["pl"]["tired"] = "Jesteś zbyt zmęczony, żeby zrobić cokolwiek.";
		translations ["pl"]["next"] = "DALEJ";
		translations ["pl"]["play.again"] = "ZAGRAJ PONOWNIE";
		translations ["pl"]["quit"] = "WYJDŹ";
		translations ["pl"]["found.bone"] = "Znalazłem kość!";
		translations ["pl"]["nothing.here"] = "Nic tu nie ma.";
		translations ["pl"]["feel.better"] = "Czuję się lepiej.";
		translations ["pl"]["am.tired"] = "Jestem bardzo zmęczony.";
		translations ["pl"]["heard.bark"] = "Słyszałem szczekanie.";
		translations ["pl"]["no.answer"] = "Nikt nie odpowiedział.";
		translations ["pl"]["description"] = "W Polsce rocznie odnotowuje się do 3 tysięcy interwencji odnośnie naruszenia przepisów ustawy o ochronie zwierzat, w zakresie utrzymywania psów. Większość z tych zgłoszeń dotyczy niewłaściwego utrzymywania psów na łańcuchach. \n\nAktualnie w Polsce prowadzona jest kampania \"Zrywamy łańcuchy\", która delegalizuje możliwość trzymania psów na łańcuchach.\n\nPetycję można podpisywać na stronie Otoz animals http://zrywamylancuchy.otoz.pl/";
	}

	/// <summary>
	/// Maps index 0 to Polish and index 1 to English. Any other value leaves the language unchanged
	/// but still notifies every listener.
	/// </summary>
	public void SetLanguage(int value)
	{
		if (value == 0) {
			currentLanguage = "pl";
		}
		else if (value == 1) {
			currentLanguage = "en";
		}

		foreach (var listener in listeners) {
			listener.OnLanguageChanged();
		}
	}

	public string Get(string key)
	{
		return translations [currentLanguage] [key];
	}

	public void AddListener(Translate listener)
	{
		listeners.Add (listener);
	}
}

public class Game : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; PuddleTrigger, Puddle and NothingBehaviour call back through this static.
    /// </summary>
    public static Game instance;

	public GameObject dog;

	public GameObject progressBars;

    /// <summary>
    /// RectTransforms whose anchorMax.x is set each frame to a 0..1 stat, so each bar's width
    /// follows its value.
    /// </summary>
    public ProgressBar happinessProgressbar;
	public ProgressBar hungerProgressbar;
	public ProgressBar tirednessProgressbar;

	public Button sleep;
	public Button bark;
	public Button dig;
	public Button drink;
	public Button eat;
	public Button next;
	public Button replay;
	public Button quit;

	public Text died;

    public GameObject titleScreen;
	public Button play;

	public GameObject canvas;
	public GameObject worldCanvas;

    public Texture nightTimeTexture;
	public BezierCurve bezier;

	/// <summary>
	/// Every action handler checks this first, and START makes Update return immediately until PLAY
	/// is pressed.
	/// </summary>
	State state = State.START;

    public ParticleSystem rain;
    public ParticleSystem ripples;
    public bool isRaining;
    bool rainingCache;

    /// <summary>
    /// Counts seconds since PLAY, because Update returns early while in START; it is compared with
    /// the rain and night times in GlobalSettings.
    /// </summary>
    float gameTime = 0;

	/// <summary>
	/// Real-time stamps that decide whether the dog's bark answers the most recent distant bark.
	/// </summary>
	float lastDistantBarkTime;
	float lastBark;

    public GameObject notifications;
    public GameObject notificatonPrefab;
	public GameObject endScreen;
	public GameObject summaryScreen;

	/// <summary>
	/// Parallel arrays indexed eat, sleep, bark, dig, drink. Each trigger callback sets its slot in
	/// areas, and UpdateButtons shows the matching entry of buttons.
	/// </summary>
	private Button [] buttons;
	private bool [] areas;

	new Camera camera;

    public bool isNight;

	bool inputEnabled;

	public Dropdown languageDropdown;

	public LanguageManager translations = new LanguageManager();

    void Awake()
    {
		translations.Init ();

		// The order here defines the indices that the trigger callbacks below write into areas.
		buttons = new Button[] {eat, sleep, bark, dig, drink};
		areas = new bool[5];

        instance = this;
		camera = Camera.main;
		// Starting the distant-bark clock here delays the first distant bark by distantBarkTime
		// seconds.
		lastDistantBarkTime = Time.realtimeSinceStartup;
    }

    void Start()
	{
		sleep.onClick.AddListener (() => {Sleep (); Camera.main.GetComponent<Kino.Vignette>().ShowAnimate();});
		drink.onClick.AddListener (() => {Drink ();});
		eat.onClick.AddListener (() => {Eat ();});
		next.onClick.AddListener (() => {
			endScreen.SetActive(false);
			summaryScreen.SetActive(true);
		});
		replay.onClick.AddListener (() => {
			camera.GetComponent<AmbientSound>().Stop();
			SceneManager.LoadScene(0);
		});
		bark.onClick.AddListener (() => {
			state = State.BARK;
			worldCanvas.gameObject.SetActive(false);
			dog.GetComponent<Dog2> ().OnBark ();

			// A bark counts as an answer only within timeForBarkAnswer seconds of the latest
			// distant bark, and only if the dog has not barked since then. Example: with a distant
			// bark at 10 s and a 5 s window, a bark at 12 s earns barkWithAnswerRenewPercent; a
			// second bark at 13 s fails the lastBark test and earns the smaller value.
			if (Time.realtimeSinceStartup < lastDistantBarkTime + GlobalSettings.instance.timeForBarkAnswer && lastBark < lastDistantBarkTime) {
				// The reward and its message are chosen now but applied only when OnBarkFinished
				// sees state BARK.
				valueAfterBark = GlobalSettings.instance.barkWithAnswerRenewPercent;
				notificationAfterBark = "feel.better";
			} else {
				valueAfterBark = GlobalSettings.instance.barkNoAnswerRenewPercent;
				notificationAfterBark = "no.answer";
			}
			// Recorded after the test, so this bark rules out any further answer to the same
			// distant bark.
			lastBark = Time.realtimeSinceStartup;
		});
		dig.onClick.AddListener (() => {OnDig();});
		play.onClick.AddListener (() => {
			titleScreen.SetActive (false);
			// Removing the blur and the camera's first child, showing the Dog layer and playing
			// the camera animation reveal the scene; the WALKING state then lets Update run.
			Destroy (camera.GetComponent<BlurOptimized> ());
			progressBars.SetActive (true);
            Destroy(camera.transform.GetChild(0).gameObject);
            // Adding the bit value sets the Dog layer only while that layer is not yet in the
            // mask.
            camera.cullingMask += (1 << LayerMask.NameToLayer("Dog"));
            camera.GetComponent<Animation>().Play();
			state = State.WALKING;
		});
		quit.onClick.AddListener (() => {
			Application.Quit ();
		});

		languageDropdown.onValueChanged.AddListener ((int value) => {
			SetLanguage(value);
		});
	}

	void SetLanguage(int value)
	{
		translations.SetLanguage (value);
	}

	public void EnableInput()
	{
		inputEnabled = true;
	}

    /// <summary>
    /// Digging charges digEnergyCost to tiredness up front, clamped at 0. For example, 0.05 minus
    /// 0.1 gives 0, and Update's death check then fires. The outcome is decided later in
    /// OnDigFinished.
    /// </summary>
    void OnDig()
    {
        if (state == State.WALKING)
        {
			state = State.DIG;
            worldCanvas.gameObject.SetActive(false);
            dog.GetComponent<Dog2>().Dig();
            GlobalSettings.instance.currentTiredness = Mathf.Max(GlobalSettings.instance.currentTiredness - GlobalSettings.instance.digEnergyCost, 0);
        }
    }

	/// <summary>
	/// Chosen when the bark button is pressed and consumed by OnBarkFinished.
	/// </summary>
	float valueAfterBark;
	string notificationAfterBark;

	public void OnBarkFinished()
	{
		if (state == State.BARK) {
			state = State.WALKING;
			// Capped at 1, so 0.8 plus a 0.4 answered bark gives 1, not 1.2.
			GlobalSettings.instance.currentHappiness = Mathf.Min (1f, GlobalSettings.instance.currentHappiness + valueAfterBark);
			AddNotification(translations.Get(notificationAfterBark));
			worldCanvas.gameObject.SetActive(true);
			dog.GetComponent<Dog2> ().OnBarkFinished ();
		}
	}

    /// <summary>
    /// Rolls against boneChance; Random.value lies in [0,1], so 0.5 succeeds about half the time.
    /// On a bone the state stays DIG, and OnEatFinished accepts DIG so it can close the eat that
    /// follows.
    /// </summary>
    public void OnDigFinished()
    {
        if (state == State.DIG)
        {
            if (UnityEngine.Random.value <= GlobalSettings.instance.boneChance)
            {
                AddNotification(translations.Get("found.bone"));
                dog.GetComponent<Dog2>().Eat();
            }
            else
            {
                AddNotification(translations.Get("nothing.here"));
                dog.GetComponent<Dog2>().Nothing();
            }
        }
	}

    public GameObject fireflies;
    public GameObject fireflyCamera;

    public GameObject bone;
    public GameObject boneArea;

    public GameObject[] bowl;
    public GameObject bowlArea;

    /// <summary>
    /// The last food type reported by OnEatTrigger; OnEatFinished uses it to decide whether to hide
    /// the bone or the bowl.
    /// </summary>
    private EatTrigger.Food food;

    float t;

    /// <summary>
    /// Only EAT posts the feel.better notice, since a bone from digging was already announced. Both
    /// DIG and EAT add boneRenewPercent to hunger (0.8 + 0.25 caps at 1) and hide the eaten food
    /// and its trigger area.
    /// </summary>
    public void OnEatFinished()
    {
        if (state == State.EAT)
        {
            AddNotification(translations.Get("feel.better"));
        }

		if (state == State.DIG || state == State.EAT)
        {
			state = State.WALKING;
            worldCanvas.gameObject.SetActive(true);
            GlobalSettings.instance.currentHunger = Mathf.Min(1f, GlobalSettings.instance.currentHunger + GlobalSettings.instance.boneRenewPercent);
			dog.GetComponent<Dog2>().OnEatFinished();
            if(food == EatTrigger.Food.BONE)
            {
                bone.SetActive(false);
                boneArea.SetActive(false);
            }
            else
            {
                foreach(var b in bowl)
                {
                    b.SetActive(false);
                }
                bowlArea.SetActive(false);
            }
		}
	}

    /// <summary>
    /// Called when the empty-dig animation state exits. It is ignored outside DIG, so a late exit
    /// cannot cut short another action.
    /// </summary>
    public void OnNothingFinished()
    {
        if (state == State.DIG)
        {
            state = State.WALKING;
            worldCanvas.gameObject.SetActive(true);
            dog.GetComponent<Dog2>().OnDigFinished();
        }
    }

    /// <summary>
    /// Adds a fixed 0.2 to hunger as soon as drinking starts, not when it finishes. Dog2 receives
    /// the Puddle stored by the last OnPuddleTrigger call.
    /// </summary>
    void Drink()
    {
		if (state == State.WALKING) {
			state = State.DRINK;
			worldCanvas.SetActive(false);
			GlobalSettings.instance.currentHunger = Mathf.Min (1f, GlobalSettings.instance.currentHunger + 0.2f);
			dog.GetComponent<Dog2> ().Drink (puddle.GetComponent<Puddle>());
		}
    }

	void Eat()
	{
		if (state == State.WALKING) {
			state = State.EAT;
			worldCanvas.gameObject.SetActive(false);
			dog.GetComponent<Dog2> ().Eat ();
			// Clears the eat flag immediately, so UpdateButtons hides the eat button during the
			// meal until the trigger reports again.
			areas [0] = false;
		}
	}

	public void OnDrinkFinished()
	{
		if (state == State.DRINK) {
			state = State.WALKING;
            worldCanvas.SetActive(true);
            AddNotification(translations.Get("feel.better"));
            dog.GetComponent<Dog2> ().OnDrinkFinished ();
		}
	}

	private void Sleep ()
	{
        if (state == State.WALKING)
        {
            // State is set before the coroutine starts, so repeated clicks during sleep are
            // ignored.
            state = State.SLEEPING;
            StartCoroutine(SleepCo());
        }
	}

	/// <summary>
	/// Hides both canvases and stops the tiredness shimmer, then centres the vignette on the dog's
	/// screen position. It holds the closed vignette for 5 s between the show and hide animations,
	/// restores the UI and adds sleepRenewPercent to tiredness (0.3 + 0.5 = 0.8, capped at 1).
	/// </summary>
	IEnumerator SleepCo ()
	{
		dog.GetComponent<Dog2> ().Sleep ();
		if (canvas) {
			canvas.SetActive (false);
		}
		if (worldCanvas) {
			worldCanvas.SetActive (false);
		}
        tirednessProgressbar.GetComponent<Progress>().OnSleep();

		Kino.Vignette vignette = Camera.main.GetComponent<Kino.Vignette> ();

		vignette.middle = Camera.main.WorldToViewportPoint (dog.transform.position);
		vignette.ShowAnimate ();

		yield return new WaitForSeconds (vignette.animationTime);
		yield return new WaitForSeconds (5f);
		vignette.HideAnimate ();
		yield return new WaitForSeconds (vignette.animationTime);

		if (canvas) {
			canvas.SetActive (true);
		}
		if (worldCanvas) {
			worldCanvas.SetActive (true);
		}

		GlobalSettings.instance.currentTiredness = Mathf.Min(1f,
			GlobalSettings.instance.currentTiredness + GlobalSettings.instance.sleepRenewPercent);

        // If Dog2 is still sleepy, the game returns to WALKING here; otherwise WakeUp plays and
        // the state stays SLEEPING until OnSleepFinished sees it.
        if (!dog.GetComponent<Dog2>().IsSleepy())
        {
            dog.GetComponent<Dog2>().WakeUp();
        }
        else
        {
            state = State.WALKING;
            AddNotification(translations.Get("feel.better"));
        }
    }

    public void OnSleepFinished()
    {
        if (state == State.SLEEPING)
        {
            state = State.WALKING;
            AddNotification(translations.Get("feel.better"));
        }

        // Dog2 is told about the finish even when the state is no longer SLEEPING.
        dog.GetComponent<Dog2>().OnSleepFinished();
    }

    /// <summary>
    /// Movement drains tiredness at one full bar per tirednessTime seconds moved, because (v*T -
    /// time)/T equals v - time/T. With T = 300, 3 s of walking takes 0.26 to 0.25. The am.tired
    /// notice fires only on the call where the value crosses below 0.25.
    /// </summary>
    public void OnMoved(float time)
    {
        var gs = GlobalSettings.instance;
		var old = gs.currentTiredness;
        gs.currentTiredness = Mathf.Max(0, (gs.currentTiredness * gs.tirednessTime - time) / gs.tirednessTime);
		if (old >= 0.25f && gs.currentTiredness < 0.25f) {
			AddNotification (translations.Get("am.tired"));
		}
		// Progress keeps its shimmer going only while Animate is called every frame, so the
		// shimmer stops once movement stops.
		if (tirednessProgressbar.gameObject.activeInHierarchy) {
            tirednessProgressbar.GetComponent<Progress>().Animate();
		}
    }

    void Update()
    {
		if (state == State.START)
			return;

        var gs = GlobalSettings.instance;

        // Happiness and hunger drain the same way with elapsed time; with happinessTime 300, a
        // full bar empties after 300 s of play.
        gs.currentHappiness = Mathf.Max(0, (gs.currentHappiness * gs.happinessTime - Time.deltaTime) / gs.happinessTime);
        gs.currentHunger = Mathf.Max(0, (gs.currentHunger * gs.hungerTime - Time.deltaTime) / gs.hungerTime);

		UpdateProgressBars ();

		if (state == State.WALKING) {
			UpdateInput ();
		}

        // Die ignores repeat calls, so this check can pass on every frame after death.
        if (gs.currentHunger <= 0 || gs.currentHappiness <= 0 || gs.currentTiredness <= 0)
        {
            Die();
        }

		gameTime += Time.deltaTime;
        
        // The isRaining flag starts each coroutine once, and the rainEndTime test stops rain from
        // restarting after it ends. With the defaults, rain starts at 45 s, and at 120 s the night
        // blend and the rain end begin on the same frame.
        if (gameTime >= GlobalSettings.instance.rainStartTime && gameTime < GlobalSettings.instance.rainEndTime && !isRaining)
        {
            isRaining = true;
            StartCoroutine(RainCo());
        }

        if (gameTime >= GlobalSettings.instance.nightTime && !isNight)
        {
            isNight = true;
            StartCoroutine(NightCo());
        }

        if (gameTime >= GlobalSettings.instance.rainEndTime && isRaining)
        {
            isRaining = false;
            StartCoroutine(RainEndCo());
        }

		UpdateBarks ();
		UpdateButtons ();
    }

	/// <summary>
	/// Shows only the first flagged slot in eat, sleep, bark, dig, drink order and hides the rest.
	/// For example, with sleep and dig both flagged, only the sleep button appears.
	/// </summary>
	void UpdateButtons()
	{
		bool found = false;
		for (int i = 0; i < areas.Length; i++) {
			if (!found && areas [i]) {
				if (!buttons [i].gameObject.activeSelf) {
					buttons [i].gameObject.SetActive (true);
				}
				found = true;
			} else {
				buttons [i].gameObject.SetActive (false);
			}
		}
	}

	void UpdateBarks()
	{
		// Every distantBarkTime real seconds this plays the sound, posts a notice and resets the
		// timestamp that the bark button tests against.
		if (lastDistantBarkTime + GlobalSettings.instance.distantBarkTime < Time.realtimeSinceStartup) {
			lastDistantBarkTime = Time.realtimeSinceStartup;
			RuntimeManager.PlayOneShot ("event:/SFX/Atmo/distBurking", Vector3.zero);
			AddNotification (translations.Get("heard.bark"));
		}
	}

    /// <summary>
    /// Ramps the colour effect blend from 0 to 1 over 30 s; Mathf.Min stops the last frame from
    /// overshooting 1.
    /// </summary>
    IEnumerator NightCo()
    {
        float t = 0;
        float time = 30;

        while (t < time)
        {
            t += Time.deltaTime;
            float p = Mathf.Min(1, t / time);
            camera.GetComponent<AmplifyColorEffect>().BlendAmount = p;
            yield return null;
        }
    }

    /// <summary>
    /// Both emission rates are zeroed before the loop so the rain fades in. Because rateOverTime is
    /// a MinMaxCurve struct, each rate is copied out, changed and assigned back.
    /// </summary>
    IEnumerator RainCo()
    {
        float t = 0;
        float time = 30;
        rain.gameObject.SetActive(true);
        var e1 = rain.emission;
        var r1 = e1.rateOverTime;
        r1.constant = 0;
        e1.rateOverTime = r1;
        var e2 = ripples.emission;
        var r2 = e2.rateOverTime;
        r2.constant = 0;
        e2.rateOverTime = r2;

        while (t < time)
        {
            t += Time.deltaTime;
            float p = Mathf.Min(1, t / time);
            // The blend falls to 0 while rain rises to 200 and ripples to 50 particles per second,
            // and both ambient sound levels climb with p. Afterwards nightTimeTexture becomes the
            // LUT blend texture.
            camera.GetComponent<AmplifyColorEffect>().BlendAmount = 1 - p;
            r1 = e1.rateOverTime;
            r1.constant = p * 200;
            e1.rateOverTime = r1;
            r2 = e2.rateOverTime;
            r2.constant = p * 50;
            e2.rateOverTime = r2;
            var sound = camera.GetComponent<AmbientSound>();
            sound.bInt = p;
            sound.rInt = p;
            yield return null;
        }
        camera.GetComponent<AmplifyColorEffect>().LutBlendTexture = nightTimeTexture;
    }

    /// <summary>
    /// Mirrors RainCo with p falling from 1 to 0, then disables the rain and turns on the fireflies
    /// and their camera.
    /// </summary>
    IEnumerator RainEndCo()
    {
        float t = 0;
        float time = 30;
        var e1 = rain.emission;
        var e2 = ripples.emission;

        while (t < time)
        {
            t += Time.deltaTime;
            float p = 1 - Mathf.Min(1, t / time);
            var r1 = e1.rateOverTime;
            r1.constant = p * 200;
            e1.rateOverTime = r1;
            var r2 = e2.rateOverTime;
            r2.constant = p * 50;
            e2.rateOverTime = r2;
            var sound = camera.GetComponent<AmbientSound>();
            sound.bInt = p;
            sound.rInt = p;
            yield return null;
        }
        rain.gameObject.SetActive(false);
        fireflies.SetActive(true);
        fireflyCamera.SetActive(true);
    }

    public float deathTime = 2f;

    /// <summary>
    /// Guarded by the DEAD state, so the end screen and death coroutine start only once.
    /// </summary>
    void Die()
    {
        if (state != State.DEAD)
        {
            state = State.DEAD;
			endScreen.SetActive (true);
            dog.GetComponent<Dog2>().Die();
            StartCoroutine(DieCo());
        }
	}

    IEnumerator DieCo ()
    {
		progressBars.SetActive (false);
		worldCanvas.SetActive (false);
		float t = 0;

        // Moving the curve's second control point to the dog bends the camera path towards where
        // it died.
        bezier.points[1].position = dog.transform.position;

		while (t < deathTime)
		{
			// Dividing by 1.75 * deathTime stops the camera short of the curve's end. With
			// deathTime 2 the loop ends near 2/3.5 ≈ 0.57, and the vignette intensity reaches
			// about 0.5.
			camera.transform.position = bezier.GetPointAt(t / (1.75f * deathTime));
			t += Time.deltaTime;
			camera.GetComponent<Kino.Vignette>().middle = camera.WorldToViewportPoint(dog.transform.position);
			camera.GetComponent<Kino.Vignette>().intensity = t / (2 * deathTime);
			yield return null;
		}

        yield return new WaitForSeconds(2f);
        replay.gameObject.SetActive(true);
	}

    /// <summary>
    /// The mouse takes priority over touch. A press that hits the screen canvas or the world canvas
    /// is left to the UI; only a press over neither that hits the Terrain layer retargets the dog,
    /// and this repeats each frame while the press is held.
    /// </summary>
    void UpdateInput()
    {
		if (!inputEnabled)
			return;

		bool buttonDown = false;
		Vector2 position = Vector2.zero;

		if (Input.GetMouseButton (0)) {
			buttonDown = true;
			position = Input.mousePosition;
		} else if (Input.touchCount > 0) {
			var touch = Input.GetTouch (0);
			buttonDown = true;
			position = touch.position;
		}

		if (buttonDown) {
			PointerEventData ped = new PointerEventData (null);
			ped.position = position;

			List<UnityEngine.EventSystems.RaycastResult> raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
			GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();

			gr.Raycast(ped, raycastResults);
			if (raycastResults.Count == 0) {
				worldCanvas.GetComponent<GraphicRaycaster>().Raycast (ped, raycastResults);
				if (raycastResults.Count == 0) {
					int terrainMask = 1 << LayerMask.NameToLayer("Terrain");
					Ray ray = Camera.main.ScreenPointToRay (position);
					RaycastHit hit;

					if (Physics.Raycast (ray, out hit, Mathf.Infinity, terrainMask)) {
						dog.GetComponent<Dog2>().SetTarget(hit.point);
					}
				}
			}
		}
	}

    /// <summary>
    /// Writing anchorMax.x as the stat value stretches each bar from its left anchor, so a stat of
    /// 0.5 fills half the width.
    /// </summary>
    void UpdateProgressBars()
    {
        var gs = GlobalSettings.instance;
		var pos = happinessProgressbar.anchorMax;
		pos.x = gs.currentHappiness;
		happinessProgressbar.anchorMax = pos;

		pos = hungerProgressbar.anchorMax;
		pos.x = gs.currentHunger;
		hungerProgressbar.anchorMax = pos;

		pos = tirednessProgressbar.anchorMax;
		pos.x = gs.currentTiredness;
		tirednessProgressbar.anchorMax = pos;
    }

    /// <summary>
    /// Trigger slots are eat 0, sleep 1, bark 2, dig 3, drink 4; UpdateButtons reads them on the
    /// next Update.
    /// </summary>
    public void OnSleepTrigger(bool value)
    {
        areas [1] = value;
    }

	public void OnBarkTrigger(bool value)
	{
		areas [2] = value;
    }

    public void OnDigTrigger(bool value)
    {
        areas[3] = value;
    }

    private GameObject puddle;

    /// <summary>
    /// The stored puddle is replaced on every call, including with null when the trigger is left.
    /// </summary>
    public void OnPuddleTrigger(bool value, GameObject puddle)
    {
        areas[4] = value;
        this.puddle = puddle;
    }

    public void OnEatTrigger(bool value, EatTrigger.Food food)
    {
        this.food = food;
        areas[0] = value;
    }

    void ActivateButton(Button button, bool value)
	{
		drink.gameObject.SetActive (false);
		dig.gameObject.SetActive (false);
		sleep.gameObject.SetActive (false);
		bark.gameObject.SetActive (false);
		button.gameObject.SetActive (value);
    }

    /// <summary>
    /// Parents the new text under the notifications container with worldPositionStays false, so it
    /// keeps its local layout.
    /// </summary>
    void AddNotification(string text)
    {
        GameObject notification = Instantiate(notificatonPrefab);
        notification.GetComponent<Text>().text = text;
        notification.transform.SetParent(notifications.transform, false);
    }
	
	enum State
	{
		START,
		WALKING,
		SLEEPING,
		BARK,
		DIG,
		DRINK,
		EAT,
		DEAD
	}
}
