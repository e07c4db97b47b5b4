/*
 * Reports food contact to Game. EatTrigger passes its food kind whenever any collider enters or
 * leaves its trigger. EatBehaviour notifies Game whenever its animator state exits.
 */
using UnityEngine;

public class EatBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Game.instance.OnEatFinished();
    }
}

public class EatTrigger : MonoBehaviour
{
    public enum Food
    {
        BONE,
        BOWL,
    }

    public Food food;

    private void OnTriggerEnter(Collider other)
    {
        Game.instance.OnEatTrigger(true, food);
    }

    private void OnTriggerExit(Collider other)
    {
        Game.instance.OnEatTrigger(false, food);
    }
}
