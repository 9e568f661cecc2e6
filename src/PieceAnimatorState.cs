/*
 * When an animator state is left, resets the "State" parameter to 0 and disables the animator, so
 * it stays frozen until re-enabled. It then hands the exited state's info to the
 * PieceSwapAnimation on the same object so the swap can finish.
 */
using UnityEngine;
using ClientCore;


public class PieceAnimatorState : StateMachineBehaviour {

    public string curName = null;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
    {
        base.OnStateExit(animator, stateInfo, layerIndex, controller);
        Debug.Log("cur state:" + curName + "," + stateInfo.normalizedTime);
        animator.SetInteger("State", 0);
        animator.enabled = false;
        var swapAnimation = animator.GetComponent<PieceSwapAnimation>();
        swapAnimation.FinishSwapAnimation(stateInfo);
    }
}
