/*
 * SecurityFile variant backed by the keychain. Save serialises content to JSON, encrypts it with
 * Common.secret and base64-encodes it. Reload reverses those steps.
 */
using System;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	public class SecurityKeychain<T> : SecurityFile<T> where T : class, new() {

		public SecurityKeychain(string name) : base (name) {
		
		}

		public override void Save() {
			string content = JsonWriter.Serialize(this.content);
			byte[] encryptBytes = Common.Encrypt(content, Common.secret);
			string data = Convert.ToBase64String(encryptBytes);
			KeychainHelper.SetKeychainData(fileName, data);
		}

		public override void Reload() {
			string data = KeychainHelper.GetKeychainData(fileName);
			// When the keychain holds nothing, content keeps its current value.
			if (!string.IsNullOrEmpty(data)) {
				byte[] encryptBytes = Convert.FromBase64String(data);
				string content = Common.Decrypt(encryptBytes, Common.secret);

				try	{
					if (!string.IsNullOrEmpty(content)) {
						this.content = JsonReader.Deserialize<T>(content);
					}
				} catch (Exception) {
				}				
			} 

			// A fresh T replaces content only if it is still null, as on first construction.
			if (this.content == null){
				this.content = new T();
			}	
		}
	}	
}
