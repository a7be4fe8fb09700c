/*
 * Clears the Idle float to 0 both on entering and on leaving the state, so no earlier value
 * carries over.
 */
using UnityEngine;

public class IdleBControl : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("Idle", 0f);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("Idle", 0f);
	}
}
