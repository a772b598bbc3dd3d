/*
 * No-op counterpart of RevmobPluginIOS's static calls. It never caches, so
 * RevmobHasCachedInterstitial is always false.
 */
using UnityEngine;

public class RevmobPluginDefault : MonoBehaviour {

	public static void SetRevmobCallbackHandler (string target) {
		
	}
		
	public static void RevmobCacheInterstitial () {

	}
	
	public static bool RevmobHasCachedInterstitial () {
		return false;
	}
	
	public static void RevmobShowInterstitial () {
		
	}
		
}
