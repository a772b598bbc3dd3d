/*
 * Declares native functions resolved from the app binary itself (__Internal) that set and get
 * string values by key. The Data pair carries base64 text, which SecurityKeychain supplies.
 */
using System.Runtime.InteropServices;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	public class KeychainHelper {
		[DllImport ("__Internal")]
		public static extern void SetKeychainValue(string key, string value);

		[DllImport ("__Internal")]
		public static extern string GetKeychainValue(string key);

		[DllImport ("__Internal")]
		public static extern void SetKeychainData(string key, string base64Value);

		[DllImport ("__Internal")]
		public static extern string GetKeychainData(string key);
	}
}
