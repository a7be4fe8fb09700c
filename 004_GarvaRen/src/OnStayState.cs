/*
 * Every update while the state is active, rewrites the Animator bool named sName to bSet.
 */
using UnityEngine;

public class OnStayState : StateMachineBehaviour
{
	public string sName = "";

	public bool bSet = true;

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool(sName, bSet);
	}
}
