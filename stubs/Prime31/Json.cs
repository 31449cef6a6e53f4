// Stand-in for Prime31's Json (MiniJSON) and Utils: decoding handed on to System.Text.Json; logObject prints.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		/// <summary>Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, strings, numbers (long or
		/// double), bools and null; invalid JSON gives null.</summary>
		public static object decode(string json)
		{
			try { using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	public static class Utils
	{
		/// <summary>Prints obj, listing the entries of dictionaries and lists.</summary>
		public static void logObject(object obj)
		{
			UnityEngine.Debug.Log(Describe(obj));
		}

		static string Describe(object obj)
		{
			if (obj is string || obj == null) return obj as string ?? "null";
			IDictionary d = obj as IDictionary;
			if (d != null) return "{ " + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Describe(d[k]))) + " }";
			IEnumerable list = obj as IEnumerable;
			return list != null ? "[ " + string.Join(", ", list.Cast<object>().Select(Describe)) + " ]" : obj.ToString();
		}
	}
}
