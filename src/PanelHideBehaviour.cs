/*
 * Once an animator state plays to its end, tells the Panel on the same object it has hidden,
 * passing the IsClosing flag.
 */
using UnityEngine;

public class PanelHideBehaviour : StateMachineBehaviour {

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (stateInfo.normalizedTime >= 1) {
			Panel panel = animator.GetComponent<Panel>();
			if (panel != null) {
				panel.DidHide(animator.GetBool("IsClosing"));
			} else {
				Debug.LogError("No Panel found on PanelHideBehaviour: " + animator.name);
			}
		}
	}
}
