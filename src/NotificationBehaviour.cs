/*
 * Destroys the animated GameObject as soon as its animator leaves the state this behaviour is
 * attached to.
 */
using UnityEngine;

public class NotificationBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {
       Destroy(animator.gameObject);
   }
}
