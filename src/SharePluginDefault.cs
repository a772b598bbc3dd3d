/*
 * No-op share plugin that ShareManager uses on platforms other than iPhone. It ignores all
 * arguments.
 */
using UnityEngine;

public class SharePluginDefault : MonoBehaviour {

	public static void SetupShare (string target, object config) {
	}

	public static void Share (string text, string url) {
	}	
	
	public static void ShareWithURL (string text) {
	}
	
	public static void RateApp () {
	}	

}
