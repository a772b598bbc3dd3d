/*
 * A static front for ChartBoost. It loads the "chartboost" config once and routes each call to the
 * iOS plugin on iPhone, or to the default plugin elsewhere. An object named targetName carries the
 * component whose instance methods raise the static dismissal events.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanroro
{
	public class ChartBoostManager : MonoBehaviour
	{
		public static event System.Action onInterstitialDimissed;
		public static event System.Action onMoreGamesDimissed;

		public static string targetName = "LanroroChartBoost";

		public static Dictionary<string, string> config;

		private static bool initialised = false;

		public static void Initialise()
		{
			// The flag makes the config load and the plugin setup happen once, whether Initialise
			// is called directly or from Awake.
			if(initialised)
			{
				return;
			}
			initialised = true;

			config = Common.LoadConfig<Dictionary<string, string>>("chartboost", false, true);

			// Creates the named object only when none is found, so a scene that already has one
			// keeps a single instance.
			if(GameObject.Find(targetName) == null)
			{
				new GameObject(targetName, typeof(ChartBoostManager));
			}

			if(Application.platform == RuntimePlatform.IPhonePlayer)
				ChartBoostPluginIOS.SetupChartBoost(targetName, config);
			else
				ChartBoostPluginDefault.SetupChartBoost(targetName, config);
		}

		public static void CacheInterstitial()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				ChartBoostPluginIOS.ChartBoostCacheInterstitial();
			else
				ChartBoostPluginDefault.ChartBoostCacheInterstitial();
		}

		public static void CacheMoreGames()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				ChartBoostPluginIOS.ChartBoostCacheMoreGames();
			else
				ChartBoostPluginDefault.ChartBoostCacheMoreGames();
		}

		public static void ShowInterstitialImmediate()
		{
			// Elsewhere, or with nothing cached, nothing is shown.
			if(Application.platform == RuntimePlatform.IPhonePlayer && ChartBoostPluginIOS.ChartBoostHasCachedInterstitial())
			{
				ChartBoostPluginIOS.ChartBoostShowInterstitial();
			}
		}

		void Awake()
		{
			// Renamed so that GameObject.Find(targetName) in Initialise finds this object.
			name = targetName;

			if(!initialised)
			{
				Initialise();
			}
		}

		void OnInterstitialDimissed()
		{
			if(onInterstitialDimissed != null)
				onInterstitialDimissed();
		}

		void OnMoreGamesDimissed()
		{
			if(onMoreGamesDimissed != null)
				onMoreGamesDimissed();
		}
	}
}
