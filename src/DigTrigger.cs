/*
 * Reports any collider entering or leaving this trigger to Game.OnDigTrigger as true or false.
 */
using UnityEngine;

public class DigTrigger : MonoBehaviour
{
   void OnTriggerEnter(Collider other)
   {
       Game.instance.OnDigTrigger(true);
   }

   void OnTriggerExit(Collider other)
   {
       Game.instance.OnDigTrigger(false);
   }
}
