using UnityEngine;

public class InputManager : MonoBehaviour
{
    public GameObject dog;
    Vector3 lastPosition;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Mouse input is handled by Game.UpdateInput, so nothing happens here.
        if (Input.mousePresent)
        {
        }
        else if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            // The touch delta's axes are swapped: screen y drives -x, screen x drives z.
            dog.GetComponent<Dog2>().OnInput(new Vector3(-touch.deltaPosition.y, 0, touch.deltaPosition.x));

            if (touch.phase == TouchPhase.Ended)
            {
                dog.GetComponent<Dog2>().OnTouchEnded();
            }
        }
    }
}
