// Stands in for the JSON reader: System.Text.Json turned into Dictionary/List/string/long/double/bool/null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSONDecode
{
	public static class Json
	{
		// Like the reader it stands in for, text that is not JSON gives null.
		public static object Deserialize (string json)
		{
			if (json == null)
				return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse (json))
					return Convert (doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert (JsonElement e)
		{
			long l;
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				return e.EnumerateObject ().ToDictionary (p => p.Name, p => Convert (p.Value));
			case JsonValueKind.Array:
				return e.EnumerateArray ().Select (Convert).ToList ();
			case JsonValueKind.String:
				return e.GetString ();
			case JsonValueKind.Number:
				return e.TryGetInt64 (out l) ? (object)l : e.GetDouble ();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
