/*
 * Tells Game that digging has finished whenever the animator leaves the state this behaviour is
 * attached to.
 */
using UnityEngine;

public class DigBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {
       Game.instance.OnDigFinished();
   }
}
