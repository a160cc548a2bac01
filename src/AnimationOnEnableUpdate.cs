/*
 * On enable, steps an active, enabled Animator by the frame delta so its pose updates at once.
 */
using UnityEngine;

public class AnimationOnEnableUpdate : MonoBehaviour {


	void OnEnable() {
		if (gameObject.activeInHierarchy && GetComponent<Animator> () != null && GetComponent<Animator> ().enabled && Time.deltaTime > 0)
		{
			GetComponent<Animator>().Update (Time.deltaTime);
		}
	}
}
