/*
 * Keeps one analytics GameObject under a fixed name. The session starts when its component wakes
 * and ends when it is destroyed, using the API key from Common.config.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanroro
{
	public class FlurryManager : MonoBehaviour
	{

		public FlurryManager()
        {
        }

		public static string targetName = "FlurryManger";

		public static string apiKey;
		private static bool initialised;


		public static void Initialise() {
			if (initialised) return;
			initialised = true;

			apiKey = Common.config.flurry;


			// The object is looked up by name, so a second call or an object already in the scene
			// does not create a duplicate.
			if (GameObject.Find(targetName) == null) {
				new GameObject(targetName, typeof(FlurryManager));
			}

		}

		void Awake() {
			name = targetName;

			// This covers a component placed directly in a scene, so apiKey is set before the
			// session starts.
			if (!initialised) {
				Initialise();
			}

			FlurryAgent.Instance.onStartSession(apiKey);
		}

		void OnDestroy() {
			FlurryAgent.Instance.onEndSession();
		}

		public static void LogEvent(string eventName) {
			FlurryAgent.Instance.logEvent(eventName);
		}

		public static void LogEvent(string eventName, Dictionary<string, string> dict) {
			FlurryAgent.Instance.logEvent(eventName, dict);
		}
	}
}
