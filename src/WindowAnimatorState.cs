using UnityEngine;

/// <summary>
/// Carried by a window animator's states (the "Hide"-tagged one at least): entering tells the
/// window through StartAnimationState, leaving through ExitAnimationState, which hides it after a
/// Hide state. Leaving a Hide state also sets "state" back to 0 and stops the animator, so the
/// next Show turns it on again from its first state instead of hiding once more.
/// </summary>
public class WindowAnimatorState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        BaseWindow window = animator.GetComponent<BaseWindow>();
        if (window != null)
        {
            window.StartAnimationState(stateInfo);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
    {
        base.OnStateExit(animator, stateInfo, layerIndex, controller);
        if (stateInfo.IsTag("Hide"))
        {
            animator.SetInteger("state", 0);
            animator.enabled = false;
        }
        BaseWindow window = animator.GetComponent<BaseWindow>();
        if (window != null)
        {
            window.ExitAnimationState(stateInfo);
        }
    }
}
