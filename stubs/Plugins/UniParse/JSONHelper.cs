// Replaces UniParse's JSON helper (UniParseJSON.JSONHelper): objects decode to Hashtable, arrays to ArrayList, whole numbers to int (long when larger), other numbers to double.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UniParseJSON
{
	public static class JSONHelper
	{
		static readonly JsonSerializerOptions strings = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// null when the text is not JSON.
		public static object JsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return ToValue(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable h = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = ToValue(p.Value);
					return h;
				case JsonValueKind.Array:
					ArrayList a = new ArrayList();
					foreach (JsonElement i in e.EnumerateArray()) a.Add(ToValue(i));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int n)) return n;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string JsonEncode(object json)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, json);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			if (v == null) sb.Append("null");
			else if (v is bool b) sb.Append(b ? "true" : "false");
			else if (v is string || v is char || v is Enum) sb.Append(JsonSerializer.Serialize(v.ToString(), strings));
			else if (v is IDictionary d)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in d)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (v is IEnumerable list)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
			}
			else if (v is float f) sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
			else if (v is double db) sb.Append(db.ToString("R", CultureInfo.InvariantCulture));
			else if (v is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal) sb.Append(c.ToString(CultureInfo.InvariantCulture));
			else Write(sb, v.ToString());
		}
	}
}
