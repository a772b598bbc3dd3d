/*
 * Whenever enabled, spawns a prefab copy parented to target at its local origin.
 */
using UnityEngine;

public class AutoCreate : MonoBehaviour {

	public Transform prefab;
	public Transform target;

	void OnEnable () {
		Transform go = Instantiate(prefab) as Transform;
		go.parent = target;
		go.localPosition = Vector3.zero;
	}
}
