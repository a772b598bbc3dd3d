/*
 * ScriptableObject asset that maps names to per-platform strings. The array is indexed into a
 * dictionary on the first lookup. Lookups return the Android, iOS or editor value, and GetInt and
 * GetFloat parse it with a default for missing or empty values.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

[System.Serializable]
public class PlatformString {
    public string name;
	public string ios;
	public string android;
	public string editor;
}

public class PlatformTable : ScriptableObject {
	public PlatformString[] strings;


	Dictionary<string, PlatformString> dict;
	Dictionary<string, PlatformString> Dict {
		get {
			if (dict == null) {
				dict = new Dictionary<string, PlatformString>();
				// A null strings array throws here, and two entries with the same name make Add
				// throw ArgumentException.
				foreach (var str in strings) {
					dict.Add(str.name, str);
				}
			}
			return dict;
		}
	}

	public string GetString(string key) {
        PlatformString platformstr = null;
        if (Dict.TryGetValue(key, out platformstr))
        {
            // Every platform other than Android and iPhone, including desktop players, gets the
            // editor value.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return platformstr.android;
                case RuntimePlatform.IPhonePlayer:
                    return platformstr.ios;
                default:
                    return platformstr.editor;
            }
        }
        return null;
	}

	public int GetInt(string key, int defaultValue = 0) {
		var str = GetString(key);
		if (string.IsNullOrEmpty(str)) {
			return defaultValue;
		}
		// Parsed with the current culture, so a non-numeric value throws FormatException.
		return int.Parse(str);
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        var str = GetString(key);
        if (string.IsNullOrEmpty(str))
        {
            return defaultValue;
        }
        // The invariant culture makes "1.5" parse the same on any device locale.
        return float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
    }

}
