/*
 * Tells Game that the bark has finished whenever the animator leaves the state this behaviour is
 * attached to.
 */
using UnityEngine;

public class BarkBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {
       Game.instance.OnBarkFinished();
   }
}
