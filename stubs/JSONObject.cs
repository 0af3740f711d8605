// Stand-in for the JSONObject plug-in: a JSON tree read with System.Text.Json; text that is not JSON gives a NULL object.
using System;
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	// Children in order; for an object keys[i] names list[i].
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	public JSONObject(string text)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				Read(doc.RootElement);
			}
		}
		catch (Exception)
		{
			type = Type.NULL;
			list.Clear();
			keys.Clear();
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			n = (float)e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		}
	}

	// null when this is not an object or has no such field.
	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}
}
