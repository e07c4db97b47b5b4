/*
 * Counts frames and, after each accumulated second, writes the count to the sibling Text, carrying
 * the leftover time forward.
 */
using UnityEngine;
using UnityEngine.UI;
public class FpsCounter : MonoBehaviour
{
    int counter = 0;
    float t = 0;
    void Start()
    {
        
    }

    void Update()
    {
        counter++;
        t += Time.deltaTime;
        if (t >= 1)
        {
            t -= 1;
            GetComponent<Text>().text = counter + " fps";
            counter = 0;
        }
    }
}
