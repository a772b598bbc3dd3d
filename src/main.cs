/*
 * Starts an analytics session on Start, logs a test event on every 300th frame and ends the
 * session on destroy.
 */
using UnityEngine;

public class main : MonoBehaviour {
	private string FLURRY_API = "YOUR_FLURRY_API_KEY";
	
	void Start () {
		FlurryAgent.Instance.onStartSession(FLURRY_API);
	}

	void Update () {
		if (Time.frameCount % 300 == 0) {
			FlurryAgent.Instance.logEvent("test update");
		}
	}
	
	void OnDestroy(){
		FlurryAgent.Instance.onEndSession();
	}	
}
