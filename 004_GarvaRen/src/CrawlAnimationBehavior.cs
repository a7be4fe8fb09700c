/*
 * While the state runs, sets SpecialMultiH to 1 when Speed is at least 0.2, else 0.
 */
using UnityEngine;

public class CrawlAnimationBehavior : StateMachineBehaviour
{
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("SpecialMultiH", (animator.GetFloat("Speed") >= 0.2f) ? 1 : 0);
	}
}
