/*
 * Declares native ad functions. On Awake it starts the native side with the key set on this
 * component.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class RevmobPluginIOS : MonoBehaviour {

	public string key;

	[DllImport("__Internal")] 
	public static extern void SetRevmobCallbackHandler (string target);

	[DllImport("__Internal")] 
	public static extern void RevmobCacheInterstitial ();
	
	[DllImport("__Internal")] 
	public static extern bool RevmobHasCachedInterstitial ();
	
	[DllImport("__Internal")] 
	public static extern void RevmobShowInterstitial ();
	
	[DllImport("__Internal")] 
	public static extern void RevmobSetup (string key);				
	
	void Awake() {
		if(Application.platform != RuntimePlatform.IPhonePlayer) {
			// Deactivating on other platforms keeps RevmobSetup, an __Internal import, from being
			// called off iPhone.
			gameObject.SetActive(false);
			return;
		}
		
		RevmobSetup(key);
	}		
}
