/*
 * Store with the same function set as StorePluginIOS but no native side. Payments always report
 * ready, nothing reports as owned and no prices are returned. Purchase and RestorePurchases
 * immediately send the success callbacks to the StoreManager object by name. Because SendMessage
 * is synchronous, OnPurchaseSuccess runs before Purchase returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	public class StorePluginDefault {
		public static string target;
		public static Dictionary<string, Product> config;

		public static void SetupStore(string t, Dictionary<string, Product> c) {
			target = t;
			config = c;
		}
		
		public static bool CanMakePayments() {
			return true;
		}
		
		public static bool IsPaymentReady() {
			return true;
		}
		
		public static bool IsPurchased(string identifier) {
			return false;
		}
		
		public static string GetPricesString() {
			return null;
		}
		
		public static void FetchProducts() {
		}
		
		public static void Purchase(string identifier) {
			// Needs a GameObject named StoreManager.targetName to exist, which
			// StoreManager.Initialise ensures.
			GameObject.Find(StoreManager.targetName).SendMessage("OnPurchaseSuccess", identifier);
		}
		
		public static void RestorePurchases() {
			GameObject.Find(StoreManager.targetName).SendMessage("OnPurchaseRestore");
		}
		
		public static void ClearPurchases() {
		}
		
		public static int GetProductCount(string identifier) {
			return 0;
		}
		
		public static int ConsumeProduct(string identifer) {
			return 0;
		}
		
	}
}
