/*
 * On entering an animator state, logs the name of the first clip of layer 0's next state while a
 * transition is under way.
 */
using UnityEngine;

public class StateTest : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetNextAnimatorClipInfo (0).Length > 0) {
			Debug.Log ("on " +  animator.GetNextAnimatorClipInfo (0) [0].clip.name);
		}
	}

}
