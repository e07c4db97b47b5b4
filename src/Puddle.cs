/*
 * Shows a puddle shrinking in steps. states holds _Threshold values, and each NextState call lerps
 * the material from the previous entry to the next over transitionTime, then reports
 * OnDrinkFinished to Game.
 */
using UnityEngine;
using System.Collections;

public class Puddle : MonoBehaviour
{
	public int currentState;
	public float[] states;
    bool drinking;
	public float transitionTime = 1f;

	void Start ()
	{
        var mat = GetComponent<MeshRenderer>().material;
		mat.SetFloat ("_Threshold", states[currentState]);
        GetComponent<MeshRenderer>().material = mat;
	}

	public void NextState()
	{
		if (currentState + 1 < states.Length) {
			currentState++;
			StartCoroutine (NextStateCo ());
		}
	}

	IEnumerator NextStateCo()
	{
        drinking = true;
        var mat = GetComponent<MeshRenderer>().material;
        float t = 0;

        while (t < transitionTime)
        {
            t += Time.deltaTime;
            float p = t / transitionTime;
            mat.SetFloat("_Threshold", Mathf.Lerp(states[currentState - 1], states[currentState], p));
            yield return null;
        }
        drinking = false;
        Game.instance.OnDrinkFinished();
	}

    public bool CanDrink()
    {
        // False on the last state or during a transition, so a puddle with three states allows two
        // drinks.
        return currentState + 1 < states.Length && !drinking;
    }

    void Update ()
	{
	}
}
