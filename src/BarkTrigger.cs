/*
 * Reports any collider entering or leaving this trigger to Game.OnBarkTrigger as true or false.
 */
using UnityEngine;

public class BarkTrigger : MonoBehaviour
{
   void OnTriggerEnter(Collider other)
   {
       Game.instance.OnBarkTrigger(true);
   }

   void OnTriggerExit(Collider other)
   {
       Game.instance.OnBarkTrigger(false);
   }
}
