/*
 * Base component that loads a named JSON config into the merged configs dictionary. Start tries
 * persist storage, then bundled resources, and calls OnStart once either succeeds. It can also
 * download remote copies into persist storage. If nothing had loaded by the time those downloads
 * finish, they are loaded and OnStart runs then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro
{

	public class LanroroPlugin : MonoBehaviour {

		private Dictionary<string, object> _configs;
		public Dictionary<string, object> configs {
			get {
				if (_configs == null) {
					_configs = new Dictionary<string, object>();
				}
				return _configs;
			}
		}

		public string configName;

		/// <summary>
		/// When set, the object survives scene loads, so its configs stay available.
		/// </summary>
		public bool dontDestroyOnload = true;

		public bool shouldLoadFromResource = true;
		public bool shouldLoadFromPersist = true;
		public bool shouldLoadFromRemote = true;


		bool mStarted;


	    void Awake()
	    {
	        if (dontDestroyOnload)
	        {
	            DontDestroyOnLoad(gameObject);
	        }
	    }

        public virtual void Start() {
			// A successful persist load skips the bundled resource, which is tried only if persist
			// loading fails or is disabled.
			if (shouldLoadFromPersist && LoadPersist()) {
				OnStart();
			} else if (shouldLoadFromResource && LoadResource()) {
				OnStart();
			}

			if (shouldLoadFromRemote) {
				StartCoroutine(LoadRemote());
			}

		}

		public virtual bool LoadPersist() {

			var platformContent = Common.GetPersistConfigString(Common.GetPlatformConfigName(configName));
			var content = Common.GetPersistConfigString(configName);


			// The non-short-circuit | parses both strings, base first, so platform values override
			// it. For example, base {"a":1,"b":2} with platform {"b":3} gives a=1, b=3.
			if (ParseConfigString(content) | ParseConfigString(platformContent)) {
				return true;
			}
			return false;
		}

		public virtual bool LoadResource() {
			var platformContent = Common.GetResourceConfigString(Common.GetPlatformConfigName(configName));
			var content = Common.GetResourceConfigString(configName);
			
			if (ParseConfigString(content) | ParseConfigString(platformContent)) {
				return true;
			}
			return false;
		}

		public IEnumerator LoadRemote() {
			WWW www = new WWW(Common.GetRemoteConfigPath(configName));
			yield return www;
			if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
				Common.SavePersistConfig(configName, www.text);
			} else {
                Debug.Log("Get Remote Config Fail: "  + www.url);
            }
			
			www = new WWW(Common.GetRemoteConfigPath(Common.GetPlatformConfigName(configName)));
			yield return www;
			if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
				Common.SavePersistConfig(Common.GetPlatformConfigName(configName), www.text);
            } else {
                Debug.Log("Get Remote Config Fail: "  + www.url);
            }
            // Downloads are applied now only if nothing had loaded before. Otherwise they are just
            // stored and take effect on the next run.
            if (!mStarted && LoadPersist())
            {
                OnStart();
            }
        }
		
		/// <summary>
		/// Keys accumulate in configs and are never cleared, so each parse only adds or overwrites.
		/// </summary>
		public virtual bool ParseConfigString(string content) {
			if (string.IsNullOrEmpty(content)) {
				return false;
			}
			var dict = JsonReader.Deserialize<Dictionary<string, object>>(content);
			if (dict == null) {
				return false;
			}
			foreach (var key in dict.Keys) {
				configs[key] = dict[key];
			}
			return true;
			
		}



		/// <summary>
		/// Overrides must call base.OnStart so mStarted is set. Otherwise LoadRemote loads and
		/// starts a second time.
		/// </summary>
		public virtual void OnStart() {
			mStarted = true;
		}


	}
}
