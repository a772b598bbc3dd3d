/*
 * Keeps an object of type T as JSON in the persistent file fileName, and loads it at construction.
 * After Reload, content is never null: missing, empty or unparsable data yields a fresh T.
 */
using System;
using Pathfinding.Serialization.JsonFx;

namespace Lanroro {
	public class SecurityFile<T> where T : class, new() {
		public string fileName;
		public T content;

		public SecurityFile(string name) {
			fileName = name;
			// Reload is virtual, so subclasses load from their own storage here.
			Reload();
		}		
		
		public virtual void Save() {
			Common.SavePersistFile(fileName, JsonWriter.Serialize(content));
		}

		public virtual void Reload() {
			content = null;
			string data = Common.GetPersistFile(fileName);
			try {
				if (!string.IsNullOrEmpty(data)) {
					content = JsonReader.Deserialize<T>(data);		
				}						
			} catch (Exception) {
			}
			if (content == null) {
				content = new T();
			}		
		}
	}	
}
