// Stand-in for SimpleJSON (the 2012 JSONNode/JSONClass/JSONArray/JSONData version): every value is kept as a string; parsing goes through System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } }
		public virtual JSONNode this[string aKey] { get { return null; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }

		public override string ToString() { return "JSONNode"; }

		// The only conversions: a switch on a node needs string to be the single implicit one.
		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator)
				return true;
			return System.Object.ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return System.Object.ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string aText)
		{
			StringBuilder result = new StringBuilder();
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': result.Append("\\\\"); break;
					case '\"': result.Append("\\\""); break;
					case '\n': result.Append("\\n"); break;
					case '\r': result.Append("\\r"); break;
					case '\t': result.Append("\\t"); break;
					case '\b': result.Append("\\b"); break;
					case '\f': result.Append("\\f"); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator();
				return m_List[aIndex];
			}
		}
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }

		public override string ToString()
		{
			string result = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (result.Length > 2)
					result += ", ";
				result += N.ToString();
			}
			return result + " ]";
		}
	}

	public class JSONClass : JSONNode
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (m_Dict.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator();
			}
		}
		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
		}
		public override int Count { get { return m_Dict.Count; } }
		/// <summary>
		/// An empty key is stored as it is; SimpleJSON's JSONClass.Add files an item with an empty
		/// key under a new GUID key instead.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem) { m_Dict[aKey] = aItem; }

		public override string ToString()
		{
			string result = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (result.Length > 2)
					result += ", ";
				result += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
			}
			return result + "}";
		}
	}

	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData) { m_Data = aData; }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		public override string ToString() { return "\"" + Escape(m_Data) + "\""; }
	}

	// What a missing key or index gives: reads as empty, equals null.
	internal class JSONLazyCreator : JSONNode
	{
		/// <summary>
		/// Missing nodes here have no setters and never attach to a parent; in SimpleJSON,
		/// assigning through a missing key or index creates that entry in the parent.
		/// </summary>
		public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }
		public override bool Equals(object obj) { return obj == null || System.Object.ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return ""; }
	}

	public static class JSON
	{
		// An object or array as nodes; anything else (a bare value, broken text) gives null.
		public static JSONNode Parse(string aJSON)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
				{
					JsonValueKind kind = doc.RootElement.ValueKind;
					if (kind != JsonValueKind.Object && kind != JsonValueKind.Array)
						return null;
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				// Malformed text gives null here, whereas SimpleJSON's own parser throws on
				// unbalanced quotes or too many closing brackets.
				return null;
			}
		}

		static JSONNode Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
						AddTo(obj, p.Name.Trim(), p.Value);
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						AddTo(arr, "", item);
					return arr;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					// numbers as written, true/false/null as their words
					return new JSONData(e.GetRawText());
			}
		}

		// As the old parser: an empty string value is not added.
		static void AddTo(JSONNode ctx, string key, JsonElement value)
		{
			JSONNode node = Convert(value);
			if (node is JSONData && node.Value == "")
				return;
			ctx.Add(key, node);
		}
	}
}
