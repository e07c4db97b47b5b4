/*
 * Plays a shimmer on a bar image's material. Animate starts a coroutine that fades _Alpha in,
 * scrolls the texture while Animate keeps being called, then fades out. LateUpdate clears the flag
 * every frame, so a single missed call ends the scrolling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    public GameObject image;
	public bool animating;
	IEnumerator anim;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Animate()
    {
		animating = true;
		if (anim == null) {
			anim = Animation ();
			StartCoroutine (anim);
		}
	}

    void LateUpdate()
    {
        animating = false;
    }

    IEnumerator Animation ()
	{
        var img = image.GetComponent<Image>();
		// The fade-in starts partway if the image is already visible: an alpha of 0.4 gives t =
		// 0.1, so the fade-in takes 0.15 s.
		float t = img.material.GetFloat ("_Alpha") * 0.25f;
		while (t  <= 0.25f) {
			t += Time.deltaTime;
			img.material.SetFloat ("_Alpha", Mathf.Min(1, t / 0.25f));
			img.material.SetTextureOffset ("_MainTex", new Vector2 (t, 0));
			yield return null;
		}
		while (animating) {
			t += Time.deltaTime;
			img.material.SetTextureOffset ("_MainTex", new Vector2 (t, 0));
			yield return null;
		}
		float finish = 0;
		while (finish <= 0.25f) {
			finish += Time.deltaTime;
			t += Time.deltaTime;
			img.material.SetFloat ("_Alpha", Mathf.Max (0, 1f - finish / 0.25f));
			img.material.SetTextureOffset ("_MainTex", new Vector2 (t, 0));
			yield return null;
		}

		anim = null;
	}

	public void OnSleep()
	{
		if (anim != null) {
			StopCoroutine(anim);
			anim = null;
			image.GetComponent<Image> ().material.SetFloat ("_Alpha", 0);
		}
	}
}
