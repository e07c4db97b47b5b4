/*
 * Rotates the object every frame to match the main camera's orientation, so it always stays
 * parallel to the screen.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
        Camera.main.transform.rotation * Vector3.up);
	}	
}
