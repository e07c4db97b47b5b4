/*
 * When its animator state exits, calls TiredSleep on the Dog2 component of the dog object held by
 * Game.
 */
using UnityEngine;

public class OnSleepBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {
       Game.instance.dog.GetComponent<Dog2>().TiredSleep();


   }

}
