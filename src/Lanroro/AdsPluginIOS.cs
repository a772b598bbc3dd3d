/*
 * Binds to native ad functions linked into the iOS build through __Internal.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro
{
	public class AdsPluginIOS : MonoBehaviour
	{
		[DllImport("__Internal")]
		public static extern void AdsSetup (string target, string configString);

		public static void AdsSetup (string target, Dictionary<string, object> configs)
		{
			// Serializes the config dictionary to a JSON string with JsonFx, because the native
			// setup takes the config as text.
			AdsSetup(target, JsonWriter.Serialize(configs));
		}
		
		// 显示广告条
		[DllImport ("__Internal")]
		public static extern void AdsShow (float x, float y);
		
		// 隐藏广告条
		[DllImport ("__Internal")]
		public static extern void AdsRemove ();
	}
}
