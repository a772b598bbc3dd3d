/*
 * Hides the scene's HUD while this object is enabled, and restores the HUD's remembered active
 * state when it is disabled.
 */
using UnityEngine;

public class AutoDisableHUD : MonoBehaviour {
	
	HUD _hud = null;
	public HUD hud {
		get {
			if (_hud == null) {
				_hud = FindObjectOfType(typeof(HUD)) as HUD;
			}
			return _hud;
		}
	}
	
	bool status = false;
	void OnEnable () {
		status = hud.gameObject.activeSelf;
		hud.gameObject.SetActive(false);
	}
	
	void OnDisable () {
		hud.gameObject.SetActive(status);
	}
}
