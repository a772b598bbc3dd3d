/*
 * Declares the native store functions linked into the app binary and adds a SetupStore overload
 * that turns the product config into a JSON string, since the extern takes a string. StoreManager
 * passes its targetName as target.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	public class StorePluginIOS {

		[DllImport ("__Internal")]
		public static extern void SetupStore (string target, string configString);
		
		[DllImport ("__Internal")]
		public static extern bool CanMakePayments ();

		[DllImport ("__Internal")]
		public static extern bool IsPaymentReady ();

		[DllImport ("__Internal")]
		public static extern bool IsPurchased (string identifier);
		
		[DllImport ("__Internal")]
		public static extern string GetPricesString ();

		[DllImport ("__Internal")]
		public static extern void FetchProducts ();

		[DllImport ("__Internal")]
		public static extern void Purchase (string identifier);
		
		[DllImport ("__Internal")]
		public static extern void RestorePurchases ();
		
		[DllImport ("__Internal")]
		public static extern void ClearPurchases ();
		
		[DllImport ("__Internal")]	
		public static extern int GetProductCount (string identifier);	
		
		[DllImport ("__Internal")]
		public static extern int ConsumeProduct (string identifer);		
		
		public static void SetupStore (string target, Dictionary<string, Product> config) {
			// Example: a config with one Product becomes a JSON object keyed by identifier, whose
			// value holds that Product's public fields.
			SetupStore(target, JsonWriter.Serialize(config));
		}	
	}
}
