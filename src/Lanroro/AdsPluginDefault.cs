/*
 * Fallback ad plugin for platforms other than iPhone: setup does nothing, and show and remove only
 * write a log line.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanroro
{
	public class AdsPluginDefault : MonoBehaviour
	{
		public static void AdsSetup (string target, Dictionary<string, object> configs)
		{
		}
		// 显示广告条
		public static void AdsShow (float x, float y)
		{
			Debug.Log("Show Ads");
		}
		
		// 隐藏广告条
		public static void AdsRemove ()
		{
			Debug.Log("Hide Ads");
		}

	}
}
