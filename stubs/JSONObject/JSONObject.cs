// Stand-in for JSONObject: builds request packets and prints them compact, keys in AddField order, strings unescaped, numbers as float.ToString().
using System.Collections.Generic;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;

	public JSONObject() { }
	public JSONObject(float f) { type = Type.NUMBER; n = f; }

	public static JSONObject CreateStringObject(string val)
	{
		JSONObject obj = new JSONObject();
		obj.type = Type.STRING;
		obj.str = val;
		return obj;
	}

	// Makes this a list; a JSONObject that never got Add or AddField stays NULL and prints null.
	public void Add(JSONObject obj)
	{
		if (obj == null)
			return;
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			list = new List<JSONObject>();
		}
		list.Add(obj);
	}

	public void AddField(string name, float val) { AddField(name, new JSONObject(val)); }
	public void AddField(string name, int val) { AddField(name, new JSONObject(val)); }
	public void AddField(string name, string val) { AddField(name, CreateStringObject(val)); }

	public void AddField(string name, JSONObject obj)
	{
		if (obj == null)
			return;
		if (type != Type.OBJECT)
		{
			keys = new List<string>();
			list = new List<JSONObject>();
			type = Type.OBJECT;
		}
		keys.Add(name);
		list.Add(obj);
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING:
				sb.Append('"').Append(str).Append('"');
				break;
			case Type.NUMBER:
				// Mono's float.ToString(): 7 significant digits, current culture (12345678 -> 1.234568E+07)
				sb.Append(n.ToString("G7"));
				break;
			case Type.NULL:
				sb.Append("null");
				break;
			case Type.OBJECT:
				sb.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
						sb.Append(',');
					sb.Append('"').Append(keys[i]).Append("\":");
					list[i].Print(sb);
				}
				sb.Append('}');
				break;
			case Type.ARRAY:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
						sb.Append(',');
					list[i].Print(sb);
				}
				sb.Append(']');
				break;
		}
	}
}
