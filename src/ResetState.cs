/*
 * When an animator state is left, resets "State" to 0 and disables the animator so it stays still
 * until re-enabled.
 */
using UnityEngine;

public class ResetState : StateMachineBehaviour {
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
	{
		base.OnStateExit(animator, stateInfo, layerIndex, controller);
		animator.SetInteger("State", 0);
		animator.enabled = false;
	}
}
