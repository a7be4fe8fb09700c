/*
 * On entering the state, sets the Animator bool named sName to bSet.
 */
using UnityEngine;

public class OnEntryState : StateMachineBehaviour
{
	public string sName = "";

	public bool bSet = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool(sName, bSet);
	}
}
