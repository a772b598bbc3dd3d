using System.Collections.Generic;

/// <summary>
/// Int values kept in an encrypted file, saved on each change.
/// </summary>
public class Security {
	static Security _instance;
	public static Security instance {
		get {
			if (_instance == null) {
				_instance = new Security();
			}
			return _instance;
		}
	}

	Lanroro.SecurityFile<Dictionary<string, int>> file = new Lanroro.SecurityFile<Dictionary<string, int>>("security.bin");

	public int GetInt(string key) {
		int value;
		file.content.TryGetValue(key, out value);
		return value;
	}

	public void SetValue(string key, int value) {
		file.content[key] = value;
		file.Save();
	}
}
