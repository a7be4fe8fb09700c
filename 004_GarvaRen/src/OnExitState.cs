/*
 * On leaving the state, sets the Animator bool named sName to bSet.
 */
using UnityEngine;

public class OnExitState : StateMachineBehaviour
{
	public string sName = "";

	public bool bSet = true;

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool(sName, bSet);
	}
}
