/*
 * When enabled, waits delayTime seconds, then deactivates target, or this object itself when
 * target is unset.
 */
using UnityEngine;
using System.Collections;

public class AutoDisable : MonoBehaviour {

	public float delayTime;
	public GameObject target;

	void OnEnable () {
		StartCoroutine("DelayDisable");
	}
	
	IEnumerator DelayDisable () {
		yield return new WaitForSeconds(delayTime);
		if (target == null)
			gameObject.SetActive(false);
		else
			target.SetActive(false);
	}

}
