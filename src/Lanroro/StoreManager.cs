/*
 * Static in-app store built on StorePluginIOS. Initialise loads the product config, ensures a
 * callback GameObject, gives the config to the native store and opens two data stores. storeFile,
 * encrypted in the keychain, maps product names or identifiers to owned counts, and cacheFile
 * keeps price strings reported by the store. Purchase and RestorePurchases set flags that the
 * matching callback clears; the callbacks update storeFile and raise the static events. Initialise
 * must run before any call that touches config or the files.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	/// <summary>
	/// One entry from the store config. type, name and count decide what OnPurchaseSuccess grants.
	/// </summary>
	public class Product {
		public string id;
		public string price;
		public string title;
		public string desc;

		// extra
		public int type;
		public string name;
		public int count;
		public int days;
	}
	
	public class StoreManager : MonoBehaviour {
	
		public static event Action onProductFetched;
		public static event Action<string> onPurchaseComplete;
		public static event Action<string> onPurchaseFailed;
		public static event Action onTransactionsRestored;
		public static event Action onTransactionsRestoreFailed;

		public static string targetName = "LanroroStore";
		public static Dictionary<string, Product> config;
		/// <summary>
		/// Keys are either product names, holding spendable counts, or product identifiers, holding
		/// 1 for owned items.
		/// </summary>
		public static SecurityKeychain<Dictionary<string, int>> storeFile;
		public static SecurityFile<Dictionary<string, string>> cacheFile;

		private static bool initialised = false;
		private static bool restoring = false;
		private static bool buying = false;
		private static bool fetching = false;
	
		public static void Initialise() {
			if (initialised) {
				return;
			}
			// Set before the GameObject is created, because its Awake runs immediately and checks
			// this flag.
			initialised = true;

			config = Common.LoadConfig<Dictionary<string, Product>>("store", false, true);
			if (GameObject.Find(targetName) == null) {
				new GameObject(targetName, typeof(StoreManager));
			}
			StorePluginIOS.SetupStore(targetName, config);
			storeFile = new SecurityKeychain<Dictionary<string, int>>("store");
			cacheFile = new SecurityFile<Dictionary<string, string>>("storecache.bin");
			
		}
	
		public static bool CanMakePayments() {
			return StorePluginIOS.CanMakePayments();
		}

		public static bool IsPaymentReady() {
			return StorePluginIOS.IsPaymentReady();
		}
	
		public static bool IsPurchasing() {
			// True while a purchase or restore awaits its callback. Purchase and RestorePurchases
			// refuse to start during that time.
			return restoring || buying;
		}
			
		public static bool IsFetching() {
			return fetching;
		}
		
		public static bool IsPurchased(string identifier) {
			// Any key counts, including a name key added by BonuseProduct, even after its count
			// falls to 0.
			return storeFile.content.ContainsKey(identifier);
		}
		
		public static Dictionary<string, Product> GetProducts() {
			return config;
		}	
		
		public static Product GetProduct(string identifier) {
			return config[identifier];
		}
		
		public static string GetProductRealPrice(string identifier){
			// Prefers the price string last reported by the store and falls back to the configured
			// price. It throws if identifier is in neither.
			if(cacheFile.content.ContainsKey(identifier)) {
				return cacheFile.content[identifier];
			}
			Product product = config[identifier];
			return product.price;
		}

		public static bool FetchProducts() {
			// Returns false, without calling the plugin, while fetching is true.
			if (fetching) {
				return false;
			}
			StorePluginIOS.FetchProducts();	
			return true;
		}
		
		public static bool Purchase(string identifier) {
			if (IsPurchasing()) {
				return false;
			}
			// Set before the plugin call, so a second Purchase made before OnPurchaseSuccess or
			// OnPurchaseFail arrives is rejected.
			buying = true;
			StorePluginIOS.Purchase(identifier);
			return true;
		}
		
		public static bool RestorePurchases() {
			if (IsPurchasing()) {
				return false;
			}
			restoring = true;
			StorePluginIOS.RestorePurchases();
			return true;
		}

		public static void ClearPurchases() {
			storeFile.content.Clear();
			storeFile.Save();				
		}	
			
		public static int GetProductCount(string identifier) {
			int count;
			// Unknown keys report 0 instead of throwing.
			if (storeFile.content.TryGetValue(identifier, out count)) {
				return count;
			}
			return 0;
		}
				
		public static bool ConsumeProduct(string identifier, int count) {
			// Example: with 100 stored, ConsumeProduct(id, 30) leaves 70 and saves. Asking for 120
			// returns false and changes nothing.
			if (CanConsumeProduct(identifier, count)) {
				storeFile.content[identifier] -= count;
				storeFile.Save();
				return true;
			}
			return false;
		}
			
		public static bool CanConsumeProduct(string identifier, int count) {
			int _c = GetProductCount(identifier);
			if (_c < count) {
				return false;
			}
			return true;
		}			
			
		public static void BonuseProduct(string identifier, int count) {
			// Starts a missing key at 0 so the addition below has an entry. Each call saves
			// immediately.
			if (!storeFile.content.ContainsKey(identifier)) {
				storeFile.content[identifier] = 0;
			}
			storeFile.content[identifier] += count;
			storeFile.Save();
		}
					
		void Awake() {
			gameObject.name = targetName;
			if (!initialised) {
				Initialise();
			}
		}
		
		// Callback
		void OnPurchaseRestore() {
			// These callbacks are found by method name via SendMessage on the targetName object,
			// so their names must stay as they are.
			restoring = false;
			if (onTransactionsRestored != null)
				onTransactionsRestored();
		}	
		
		void OnPurchaseRestoreFail() {
			restoring = false;
			if (onTransactionsRestoreFailed != null)
				onTransactionsRestoreFailed();
		}	
		
		void OnPurchaseSuccess(string identifier) {
			Product product = config[identifier];
			if (product != null){
				// Example: a type 0 product named coins with count 50 adds 50 to storeFile[coins].
				// Any other type stores 1 under its own identifier, which IsPurchased then
				// reports.
				if (product.type == 0) {
					BonuseProduct(product.name, product.count);
				} else {
					storeFile.content[identifier] = 1;
				}
				storeFile.Save();
			} 		
			// Cleared after saving, so the grant is stored before IsPurchasing turns false and
			// listeners run.
			buying = false;		
			if (onPurchaseComplete != null)
				onPurchaseComplete(identifier);
		}
		
		void OnPurchaseFail(string identifier) {
			buying = false;
			if (onPurchaseFailed!=null) {
				onPurchaseFailed(identifier);
			}	
		}			

		void OnProductsFetched() {
			fetching = false;
			string json = StorePluginIOS.GetPricesString();			
			if (!string.IsNullOrEmpty(json)) {
				// Replaces the whole cache with the new identifier-to-price map. A null or empty
				// reply leaves the old prices in place.
				cacheFile.content = JsonReader.Deserialize<Dictionary<string, string>>(json);
				cacheFile.Save();
			}
			if (onProductFetched != null)
				onProductFetched();
		}			
	}
}
