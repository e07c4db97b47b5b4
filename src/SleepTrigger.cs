using UnityEngine;

public class SleepTrigger : MonoBehaviour
{
   void OnTriggerEnter(Collider other)
   {
       // The kennel's area: any collider entering counts.
       Game.instance.OnSleepTrigger(true);
   }

   void OnTriggerExit(Collider other)
   {
       Game.instance.OnSleepTrigger(false);
   }
}
