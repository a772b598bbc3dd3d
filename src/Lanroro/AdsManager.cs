/*
 * Static facade that sends ad setup, show and remove calls to AdsPluginIOS on iPhone and to
 * AdsPluginDefault on other platforms, and relays full-screen ad callbacks received by its
 * GameObject as static events. Initialise loads the "ads" config once, ensures a GameObject named
 * targetName exists, then hands that name and config to the platform's setup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanroro
{
	public class AdsManager : MonoBehaviour
	{
		public static event System.Action onAdsPresentFullScreen;
        public static event System.Action onAdsDismissFullScreen;

		public static string targetName = "LanroroAds";

		public static Dictionary<string, object> config;

		private static bool initialised = false;

		/**
		 * 
		 * Public Methods
		 * 
		 */

		public static void Initialise()
		{
			if(initialised)
			{// already initialised
				return;
			}
			// Set before the GameObject is created, because the new component's Awake calls
			// Initialise while this is still false and would otherwise run setup twice.
			initialised = true;

			config = Common.LoadConfig<Dictionary<string, object>>("ads", true, true);

			if(GameObject.Find(targetName) == null)
			{
			    new GameObject(targetName, typeof(AdsManager));
			}

			if(Application.platform == RuntimePlatform.IPhonePlayer)
				AdsPluginIOS.AdsSetup(targetName, config);
			else
				AdsPluginDefault.AdsSetup(targetName, config);
		}

		public static void ShowAds(float x, float y)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				AdsPluginIOS.AdsShow(x, y);
			else
				AdsPluginDefault.AdsShow(x, y);
		}

		public static void RemoveAds()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				AdsPluginIOS.AdsRemove();
			else
				AdsPluginDefault.AdsRemove();
		}

		/**
		 * 
		 * Monobehaviour Methods
		 * 
		 */

		void Awake()
		{
			name = targetName;

			if(!initialised)
			{
				Initialise();
			}

			StartCoroutine( Common.LoadRemoteConfig("ads") );
		}

		/**
		 *	@description Behaviour after entering full screen advertizement
		 */
		void OnAdsPresentFullScreen()
		{
			// An event with no subscribers is null, and invoking it would throw.
			if(onAdsPresentFullScreen != null)
				onAdsPresentFullScreen();
		}

        /**
		 *	@description Resume your app operations or leaderboard after ad is dismissed
		 */
        void OnAdsDismissFullScreen()
        {
            if(onAdsDismissFullScreen != null)
                onAdsDismissFullScreen();
        }
	}
}
