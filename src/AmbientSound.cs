/*
 * Plays three FMOD Studio events for as long as the component lives: birds, rain and a music
 * soundtrack. Start creates each instance, keeps a handle to one named parameter and starts it.
 * Update then copies the inspector sliders bInt and rInt into the birds and rain parameters every
 * frame. OnDestroy stops all three through Stop and then releases them.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour
{
    private FMOD.Studio.ParameterInstance Filter;
    private FMOD.Studio.EventInstance Soundtrack;

    [FMODUnity.EventRef]
    public string music = "event:/Soundtrack/guitar";

    /// <summary>
    /// A 0 to 1 slider. Update writes it to the birds event's birdsInt parameter every frame.
    /// </summary>
    [Range(0f, 1f)] public float bInt;
    private FMOD.Studio.ParameterInstance birdsInt;
    private FMOD.Studio.EventInstance Birds;

    [Range(0f, 1f)] public float rInt;
    private FMOD.Studio.ParameterInstance rainInt;
    private FMOD.Studio.EventInstance Rain;

    public string birdSound = "event:/SFX/atmo/Birds";
    public string rainSound = "event:/SFX/atmo/Rain";

    // Start is called before the first frame update
    void Start()
    {
        Birds = FMODUnity.RuntimeManager.CreateInstance(birdSound);
        // Update writes to this handle every frame, so it has to be fetched here in Start.
        Birds.getParameter("birdsInt", out birdsInt);
        Birds.start();

        Rain = FMODUnity.RuntimeManager.CreateInstance(rainSound);
        Rain.getParameter("rainInt", out rainInt);
        Rain.start();

        Soundtrack = FMODUnity.RuntimeManager.CreateInstance(music);
        Soundtrack.getParameter("Filter", out Filter);
        Soundtrack.start();
    }

    public void Stop()
    {
        Soundtrack.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        Rain.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        Birds.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    void OnDestroy()
    {
        // The events are stopped immediately before they are released, so playback ends now and
        // does not fade out.
        Stop();
        Soundtrack.release();
        Rain.release();
        Birds.release();
    }

    // Update is called once per frame
    void Update()
    {
        birdsInt.setValue(bInt);
        rainInt.setValue(rInt);
    }
}
