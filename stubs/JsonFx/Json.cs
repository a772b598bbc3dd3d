// Stand-in for JsonFx (Pathfinding.Serialization.JsonFx): JsonReader and JsonWriter handed on to
// System.Text.Json, public fields included. Values typed object come back as string, int (else long or double),
// bool, Dictionary<string, object> or object[]; empty input gives null.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value)) return default(T);
			return JsonSerializer.Deserialize<T>(value, JsonWriter.options);
		}
	}

	public static class JsonWriter
	{
		internal static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new PlainObjectConverter() } };

		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options);
		}
	}

	class PlainObjectConverter : JsonConverter<object>
	{
		public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			using (JsonDocument doc = JsonDocument.ParseValue(ref reader)) return Plain(doc.RootElement);
		}

		static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
				case JsonValueKind.Number:
					int i;
					long l;
					if (e.TryGetInt32(out i)) return i;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Plain(item));
					return list.ToArray();
				default:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Plain(p.Value);
					return dict;
			}
		}

		public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
		{
			JsonSerializer.Serialize(writer, value, value.GetType(), options);
		}
	}
}
