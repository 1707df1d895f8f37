/*
 * Applies a list of Animator parameter settings once in Start, each by its value type. Bools take
 * their stored state, triggers fire, floats take the value, and ints take the value truncated
 * toward zero, so 2.9 becomes 2. Unknown types are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class MySetAnimation : MonoBehaviour {
	[SerializeField]
	private Animator anim;
	[SerializeField]
	private List<AnimStatus> lAnimStatus = new List<AnimStatus>();

	void Start () {
		for (int i=0; i<lAnimStatus.Count; i++) {
			switch(lAnimStatus[i].vType) {
			case AnimStatus.AnimValueType.BoolType:
				anim.SetBool(lAnimStatus[i].parameter, lAnimStatus[i].boolState);
				break;
			case AnimStatus.AnimValueType.TriggerTyppe:
				anim.SetTrigger(lAnimStatus[i].parameter);
				break;
			case AnimStatus.AnimValueType.floatValueType:
				anim.SetFloat(lAnimStatus[i].parameter, lAnimStatus[i].value);
				break;
			case AnimStatus.AnimValueType.intValueType:
				anim.SetInteger(lAnimStatus[i].parameter, (int)lAnimStatus[i].value);
				break;
			default:
				break;
			}
		}
	}
}
