using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanroro {
	public class ShareManager : MonoBehaviour {

		public static event Action onShareDone;
		public static event Action onRateDone;		

		public static string targetName = "ShareManger";
		public static Dictionary<string, object> config;
		private static bool initialised = false;
	
		public static void Initialise() {
			if (initialised) {
				return;
			}
			initialised = true;

			if (GameObject.Find(targetName) == null) {
				new GameObject(targetName, typeof(ShareManager));
			}
			config = Common.LoadConfig<Dictionary<string, object>>("share", false, true);
			SharePluginIOS.SetupShare(targetName, config);
		}
		
		void Awake() {
			gameObject.name = targetName;
			if (!initialised) {
				Initialise();
			}
		}
		
		public static void Share(string text, string url) {
			SharePluginIOS.Share(text, url);
		}
		
		public static void ShareWithURL(string text) {
			Share(text, (string)config["share_link"]);
		}
			
		public static void RateApp() {
			SharePluginIOS.RateApp();
		}
		
		void OnShareDone() {
			if (onShareDone != null)
				onShareDone();
		}
		
		void OnRateDone() {
			if (onRateDone != null)
				onRateDone();
		}
	}	
}
