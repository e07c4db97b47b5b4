/*
 * Moves this object every frame to the dog's position plus a fixed offset.
 */
using UnityEngine;

public class FollowDog : MonoBehaviour
{
    public GameObject dog;
    public Vector3 offset = new Vector3(0,0,0);

    void Start()
    {
        
    }

    void Update()
    {
        transform.position = dog.transform.position + offset;
    }
}
