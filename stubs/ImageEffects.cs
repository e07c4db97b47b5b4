// Stand-ins for the camera's image effects (Kino.Vignette, AmplifyColorEffect and
// UnityStandardAssets.ImageEffects.BlurOptimized): nothing is drawn; they keep the values the game
// sets, and the vignette moves its intensity in and out.
using System.Collections;
using UnityEngine;

namespace Kino
{
    public class Vignette : MonoBehaviour
    {
        public Vector2 middle;
        public float intensity;
        public float animationTime = 1f;

        public void ShowAnimate() => StartCoroutine(Fade(1));
        public void HideAnimate() => StartCoroutine(Fade(0));

        IEnumerator Fade(float to)
        {
            float from = intensity, t = 0;
            while (t < animationTime)
            {
                t += Time.deltaTime;
                intensity = Mathf.Lerp(from, to, t / animationTime);
                yield return null;
            }
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}

public class AmplifyColorEffect : MonoBehaviour
{
    public float BlendAmount;
    public Texture LutBlendTexture;
}
