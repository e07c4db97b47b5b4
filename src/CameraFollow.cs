/*
 * Moves the camera smoothly after the dog. It keeps the offset measured at Start and adds a lead
 * in the dog's horizontal direction of travel. Each frame it moves a Time.deltaTime fraction of
 * the way to that target, and the target's z is capped at 17.2.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject followObj;
    public GameObject dog;
    public Vector3 offset = new Vector3(0f, 0f, 0f);
    public float DistanceToCam = 10.0f;
    public float smoothTime = 0.5f;
    public float velocityFactor = 1f;

    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - dog.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        var velocity = dog.GetComponent<Rigidbody>().velocity;
        velocity.y = 0;
        // After normalizing, the lead is always velocityFactor units long, whatever the speed. A
        // stationary dog gives no lead.
        velocity.Normalize();

        Vector3 newPos = dog.transform.position + offset + velocity * velocityFactor;
        newPos.z = Mathf.Min(17.2f, newPos.z);
        transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime);
    }

    /// <summary>
    /// Enables this same component and then passes input control back to the player through Game.
    /// </summary>
    public void StartFollow()
	{
        GetComponent<CameraFollow>().enabled = true;

        Game.instance.EnableInput();
    }
}
