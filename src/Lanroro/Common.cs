/*
 * Loads, stores and downloads JSON configuration. Bundled text assets under Resources/configs and
 * .bin files under persistentDataPath are both AES-encrypted with a key read from the "file"
 * asset. Each lookup tries the platform-suffixed name first and falls back to the plain name.
 * Remote fetches only write the downloaded text into persist storage, so a later persist load is
 * what picks them up. The config property lazily loads the shared CommonConfig from the "common"
 * resource.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;

namespace Lanroro
{
	public class Common : MonoBehaviour
	{

		/// <summary>
		/// The load result is cached, and because the check is for null, a failed load is retried
		/// on the next access.
		/// </summary>
		static CommonConfig _config;
		public static CommonConfig config {
			get {
				
				if (_config == null) {
					
					_config = LoadResourceConfig<CommonConfig>("common");

				}
				return _config;
			}
		}


		static byte[] _secret;
		public static byte[] secret {

			// The key is read lazily from the "file" text asset. If that asset is missing, the
			// as-cast yields null and reading bytes throws NullReferenceException.
			get {
				if (_secret == null) {
					_secret = (Resources.Load(GetResourceConfigPath("file"), typeof(TextAsset)) as TextAsset).bytes;
				}
				return _secret;
			}

			// A new key affects only later calls. Data written under the old key no longer
			// decrypts, and Decrypt then returns null.
			set {
				_secret = value;
			}


		}


		public static string GetResourceConfigString(string name) {
			// Returns null when the asset does not exist, and otherwise the decrypted text, which
			// is itself null if decryption fails.
			var textAsset = Resources.Load(GetResourceConfigPath(name), typeof(TextAsset)) as TextAsset;
			if (textAsset == null) {
				return null;
			}
			return Decrypt(textAsset.bytes, secret);
		}

		/// <summary>
		/// Example: "gamecenter" becomes "gamecenter_android" on an Android device and stays
		/// "gamecenter" in either editor. Unlisted platforms get "_other".
		/// </summary>
		public static string GetPlatformConfigName(string name) {
			switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
				return name + "_ios";
			case RuntimePlatform.Android:
				return name + "_android";
			case RuntimePlatform.OSXPlayer:
				return name + "_osx";
			case RuntimePlatform.WP8Player:
				return name + "_wp8";
			case RuntimePlatform.WindowsPlayer:
				return name + "_win";
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				return name;
			default:
				return name + "_other";
			}
		}

		public static void SavePersistFile(string name, string text) {
			var path = Path.Combine(Application.persistentDataPath, name);
            // Creates the configs folder on first write, because WriteAllBytes does not create
            // directories.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
			File.WriteAllBytes(path, Encrypt(text, secret));

		}

        public static void SavePersistConfig(string name, string text)
        {
            SavePersistFile(GetPersistConfigPath(name), text);
        }

        
		public static string GetPersistFile(string name)
        {
			var path = Path.Combine(Application.persistentDataPath, name);
            // A missing file gives null, which the loaders treat like empty content and fall
            // through to the next source.
            if (!File.Exists(path))
            {
                return null;
            }
            var bytes = File.ReadAllBytes(path);
			return Decrypt(bytes, secret);
		}
        
		public static string GetPersistConfigString(string name) {
            return GetPersistFile(GetPersistConfigPath(name));
        }
        
		public static string GetResourceConfigPath(string name){
			return Path.Combine("configs", name);
		}


		public static string GetPersistConfigPath(string name) {
			// Example: "gamecenter" maps to "configs/gamecenter.bin", which the persist file
			// methods place under persistentDataPath.
			return Path.Combine("configs", name + ".bin");
        }

		public static string GetRemoteConfigPath(string name){
			// TrimEnd removes any trailing slashes on server so exactly one separator is used,
			// giving "<server>/<identifier>/<name>.json".
			return config.server.TrimEnd('/') + "/" + config.identifier + "/" + name + ".json";
		}


		public static byte[] Encrypt(string toEncrypt, byte[] key) {

			// A key of any length is hashed with SHA-256 to the 32 bytes of a 256-bit key. Decrypt
			// hashes the same way, so both sides derive the same key.
			SHA256Managed sha = new SHA256Managed();
			byte[] keyHash = sha.ComputeHash(key);
			byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

			RijndaelManaged rDel = new RijndaelManaged();
			rDel.Key = keyHash;
			// ECB uses no IV, so nothing extra is stored with the output. PKCS7 pads to whole
			// 16-byte blocks, so 20 bytes of text become 32 bytes.
			rDel.Mode = CipherMode.ECB;
			rDel.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = rDel.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

			return resultArray;

		}

		public static byte[] Encrypt(string toEncrypt, string key) {
			return Encrypt(toEncrypt, Encoding.UTF8.GetBytes(key));
		}

		public static string Decrypt(byte[] toDecryptArray, string key) {
			return Decrypt(toDecryptArray, Encoding.UTF8.GetBytes(key));
		}

		public static string Decrypt(byte[] toDecryptArray, byte[] key) {
			// Any failure, such as a wrong key, truncated data or bad padding, is caught and
			// returned as null instead of thrown.
			try {
				SHA256Managed sha = new SHA256Managed();
				byte[] keyHash = sha.ComputeHash(key);

				RijndaelManaged rDel = new RijndaelManaged();
				rDel.Key = keyHash;
				rDel.Mode = CipherMode.ECB;
				rDel.Padding = PaddingMode.PKCS7;
				ICryptoTransform cTransform = rDel.CreateDecryptor();
				byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
				return Encoding.UTF8.GetString(resultArray);
			} catch (Exception) {
				return null;
			}

		}


		/// <summary>
		/// Persist storage takes priority over bundled resources. If neither yields an object,
		/// Application.Quit is requested and null is still returned, so callers must handle null
		/// (Quit does nothing in the editor).
		/// </summary>
		public static T LoadConfig<T>(string configName, bool shouldLoadFromPersist, bool shouldLoadFromResource) where T : class {
			T ret;
			if (shouldLoadFromPersist) {
				ret = LoadPersistConfig<T>(configName);
				if (ret != null) {
					return ret;
				}
			}
			if (shouldLoadFromResource) {
				ret = LoadResourceConfig<T>(configName);
				if (ret != null) {
					return ret;
				}
			}

			Application.Quit();
			return null;
		}

		public static Dictionary<string, object> LoadConfig(string configName, bool shouldLoadFromPersist, bool shouldLoadFromResource) {
			return LoadConfig<Dictionary<string, object>>(configName, shouldLoadFromPersist, shouldLoadFromResource);
		}

		public static T LoadPersistConfig<T>(string configName) where T : class {
			// Exceptions, including JSON errors, are swallowed without logging and give null. A
			// non-empty platform file is used alone, so the base file is not read or merged.
			try {
				var content = GetPersistConfigString(GetPlatformConfigName(configName));
				if (!string.IsNullOrEmpty(content)) {
					return JsonReader.Deserialize<T>(content);
				}

				content = GetPersistConfigString(configName);
				if (!string.IsNullOrEmpty(content)) {
					return JsonReader.Deserialize<T>(content);
				}

			} catch (Exception) {
			}

			return null;
		}

		public static T LoadResourceConfig<T>(string configName) where T : class {
			try {
				string content = GetResourceConfigString(GetPlatformConfigName(configName));
				if (!string.IsNullOrEmpty(content)) {
					return JsonReader.Deserialize<T>(content);
				}
				content = GetResourceConfigString(configName);
				if (!string.IsNullOrEmpty(content)) {
					return JsonReader.Deserialize<T>(content);
				}

			} catch (Exception e) {
				// Unlike the persist loader, this loader logs resource failures before returning
				// null.
				Debug.LogException(e);
			}

			return null;
		}

		public static Dictionary<string, object> LoadPersistConfig(string configName) {
			return LoadPersistConfig<Dictionary<string, object>>(configName);
		}

		public static Dictionary<string, object> LoadResourceConfig(string configName) {
			return LoadResourceConfig<Dictionary<string, object>>(configName);
		}

		/// <summary>
		/// Must be run with StartCoroutine. It downloads the base name, then the platform name, and
		/// stores each as an encrypted persist file without parsing it.
		/// </summary>
		public static IEnumerator LoadRemoteConfig(string configName) {
			WWW www = new WWW(GetRemoteConfigPath(configName));
			yield return www;
			// A failed or empty response leaves any earlier persist copy untouched.
			if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
				SavePersistConfig(configName, www.text);
			}

			www = new WWW(GetRemoteConfigPath(GetPlatformConfigName(configName)));
			yield return www;
			if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
				SavePersistConfig(GetPlatformConfigName(configName), www.text);
			}
		}

		/// <summary>
		/// Merges into ret and overwrites keys it already holds. For empty content or a null parse
		/// it returns false and leaves ret unchanged.
		/// </summary>
		public static bool ParseConfigString(string content, Dictionary<string, object> ret) {
			if (string.IsNullOrEmpty(content)) {
				return false;
			}
			var dict = JsonReader.Deserialize<Dictionary<string, object>>(content);
			if (dict == null) {
				return false;
			}
			foreach (var key in dict.Keys) {
				ret[key] = dict[key];
			}
			return true;

		}

	}
}
