using UnityEngine;

public class SleepBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
   {
       // Sits on the wake-up state: once the dog has woken, the game lets it walk again.
       Game.instance.OnSleepFinished();
   }
}
