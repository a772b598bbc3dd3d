/*
 * Static front for sharing and rating. Initialise makes sure one GameObject named targetName
 * carries this component, then loads the share config and hands both to the iOS or default plugin.
 * Share and RateApp route by platform. Messages sent to that object reach OnShareDone and
 * OnRateDone, which forward them to the static events. Initialise does its work only once.
 */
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
			// Set before the GameObject is created, because adding the component runs Awake at
			// once, and Awake would otherwise call Initialise again.
			initialised = true;

			if (GameObject.Find(targetName) == null) {
				new GameObject(targetName, typeof(ShareManager));
			}
			config = Common.LoadConfig<Dictionary<string, object>>("share", false, true);
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				SharePluginIOS.SetupShare(targetName, config);
			else
				SharePluginDefault.SetupShare(targetName, config);
		}
		
		void Awake() {
			// Renaming lets messages sent to targetName find this object even when it was placed
			// in a scene.
			gameObject.name = targetName;
			if (!initialised) {
				Initialise();
			}
		}
		
		public static void Share(string text, string url) {
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				SharePluginIOS.Share(text, url);
			else
				SharePluginDefault.Share(text, url);
		}
		
		public static void ShareWithURL(string text) {
			// config must hold a share_link string, or this lookup throws.
			Share(text, (string)config["share_link"]);
		}
			
		public static void RateApp() {
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				SharePluginIOS.RateApp();
			else
				SharePluginDefault.RateApp();
		}
		
		/// <summary>
		/// Nothing here calls this private method. It is reached by name through messages to the
		/// targetName object.
		/// </summary>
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
