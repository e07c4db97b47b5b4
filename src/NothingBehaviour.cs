using UnityEngine;

public class NothingBehaviour : StateMachineBehaviour
{

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Returns Game to walking after an empty dig when this animator state exits.
        Game.instance.OnNothingFinished();
    }
}
