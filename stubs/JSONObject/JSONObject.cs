// Stand-in for the JSONObject library: a JSON tree that is parsed with System.Text.Json and printed compact.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type m_type;
	string m_str;
	double m_number;
	bool m_bool;
	// Members of an object or an array, in order; m_keys runs beside m_list for an object.
	readonly List<JSONObject> m_list = new List<JSONObject>();
	readonly List<string> m_keys = new List<string>();

	public JSONObject(Type t)
	{
		m_type = t;
	}

	/// <summary>Text that is not JSON gives an object with no fields: the library does not throw.</summary>
	public JSONObject(string str)
	{
		try {
			using (JsonDocument doc = JsonDocument.Parse(str)) {
				Read(doc.RootElement);
			}
		} catch (JsonException) {
			m_type = Type.OBJECT;
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.String:
			m_type = Type.STRING;
			m_str = e.GetString();
			break;
		case JsonValueKind.Number:
			m_type = Type.NUMBER;
			m_number = e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			m_type = Type.BOOL;
			m_bool = e.GetBoolean();
			break;
		case JsonValueKind.Object:
			m_type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject()) {
				m_keys.Add(p.Name);
				m_list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			m_type = Type.ARRAY;
			foreach (JsonElement item in e.EnumerateArray()) {
				m_list.Add(new JSONObject(item));
			}
			break;
		default:
			m_type = Type.NULL;
			break;
		}
	}

	/// <summary>The text of a string node; null for any other node.</summary>
	public string str {
		get { return m_type == Type.STRING ? m_str : null; }
	}

	/// <summary>The value of a number node (0 otherwise).</summary>
	public float n {
		get { return (float)m_number; }
	}

	public bool IsNull {
		get { return m_type == Type.NULL; }
	}

	/// <summary>Members of an object or elements of an array.</summary>
	public int Count {
		get { return m_list.Count; }
	}

	/// <summary>The member with this key, or null when the node is not an object or lacks the key.</summary>
	public JSONObject this[string key] {
		get {
			int index = m_type == Type.OBJECT ? m_keys.IndexOf(key) : -1;
			return index >= 0 ? m_list[index] : null;
		}
	}

	public JSONObject this[int index] {
		get { return m_list[index]; }
	}

	public void AddField(string key, string val)
	{
		JSONObject node = new JSONObject(Type.STRING);
		node.m_str = val;
		AddField(key, node);
	}

	public void AddField(string key, int val)
	{
		JSONObject node = new JSONObject(Type.NUMBER);
		node.m_number = val;
		AddField(key, node);
	}

	public void AddField(string key, JSONObject val)
	{
		m_keys.Add(key);
		m_list.Add(val);
	}

	/// <summary>The JSON text; strings are escaped so the text parses back to an equal tree.</summary>
	public string Print(bool pretty)
	{
		JsonWriterOptions options = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (MemoryStream stream = new MemoryStream()) {
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options)) {
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	void Write(Utf8JsonWriter writer)
	{
		switch (m_type) {
		case Type.STRING:
			writer.WriteStringValue(m_str);
			break;
		case Type.NUMBER:
			writer.WriteNumberValue(m_number);
			break;
		case Type.BOOL:
			writer.WriteBooleanValue(m_bool);
			break;
		case Type.OBJECT:
			writer.WriteStartObject();
			for (int i = 0; i < m_list.Count; i++) {
				writer.WritePropertyName(m_keys[i]);
				m_list[i].Write(writer);
			}
			writer.WriteEndObject();
			break;
		case Type.ARRAY:
			writer.WriteStartArray();
			foreach (JSONObject item in m_list) {
				item.Write(writer);
			}
			writer.WriteEndArray();
			break;
		default:
			writer.WriteNullValue();
			break;
		}
	}
}
