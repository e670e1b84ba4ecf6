// Stand-in for Boomlagoon.JSON (JSONObject, JSONArray, JSONValue): not the maker's code, written from the game's calls; parsing is handed to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; set; }
		public double Number { get; set; }
		public JSONObject Obj { get; set; }
		public JSONArray Array { get; set; }
		public bool Boolean { get; set; }

		public JSONValue(JSONValueType type)
		{
			Type = type;
		}

		public JSONValue(string str)
		{
			Type = JSONValueType.String;
			Str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			Number = number;
		}

		public JSONValue(JSONObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public static implicit operator JSONValue(string str)
		{
			return new JSONValue(str);
		}

		public static implicit operator JSONValue(double number)
		{
			return new JSONValue(number);
		}

		public static implicit operator JSONValue(JSONObject obj)
		{
			return new JSONValue(obj);
		}

		public static implicit operator JSONValue(JSONArray array)
		{
			return new JSONValue(array);
		}

		public static implicit operator JSONValue(bool boolean)
		{
			return new JSONValue(boolean);
		}

		internal static JSONValue FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return new JSONValue(JSONObject.FromToken((JObject)token));
				case JTokenType.Array:
					var tArray = new JSONArray();
					foreach (var item in token)
					{
						tArray.Add(FromToken(item));
					}
					return new JSONValue(tArray);
				case JTokenType.Integer:
				case JTokenType.Float:
					return new JSONValue(token.Value<double>());
				case JTokenType.Boolean:
					return new JSONValue(token.Value<bool>());
				case JTokenType.Null:
				case JTokenType.Undefined:
					return new JSONValue(JSONValueType.Null);
				default:
					return new JSONValue((string)token);
			}
		}

		public override string ToString()
		{
			switch (Type)
			{
				case JSONValueType.String:
					return JsonConvert.ToString(Str);
				case JSONValueType.Number:
					return Number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Object:
					return Obj.ToString();
				case JSONValueType.Array:
					return Array.ToString();
				case JSONValueType.Boolean:
					return Boolean ? "true" : "false";
				default:
					return "null";
			}
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> mValues = new List<JSONValue>();

		public int Length
		{
			get { return mValues.Count; }
		}

		public JSONValue this[int index]
		{
			get { return mValues[index]; }
			set { mValues[index] = value; }
		}

		public void Add(JSONValue value)
		{
			mValues.Add(value);
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return mValues.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return mValues.GetEnumerator();
		}

		public override string ToString()
		{
			return "[" + string.Join(",", mValues.Select(v => v == null ? "null" : v.ToString())) + "]";
		}
	}

	public class JSONObject
	{
		private readonly Dictionary<string, JSONValue> mValues = new Dictionary<string, JSONValue>();

		/// <summary>Reads a JSON object; null when the text is not one.</summary>
		public static JSONObject Parse(string jsonString)
		{
			try
			{
				var tReader = new JsonTextReader(new StringReader(jsonString)) { DateParseHandling = DateParseHandling.None };
				var tToken = JToken.ReadFrom(tReader);
				return tToken.Type == JTokenType.Object ? FromToken((JObject)tToken) : null;
			}
			catch (JsonException)
			{
				return null;
			}
			catch (System.ArgumentException)
			{
				return null;
			}
		}

		internal static JSONObject FromToken(JObject token)
		{
			var tObj = new JSONObject();
			foreach (var prop in token.Properties())
			{
				tObj.mValues[prop.Name] = JSONValue.FromToken(prop.Value);
			}
			return tObj;
		}

		public JSONValue this[string key]
		{
			get { return GetValue(key); }
			set { mValues[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return mValues.ContainsKey(key);
		}

		public void Add(string key, JSONValue value)
		{
			mValues[key] = value;
		}

		public JSONValue GetValue(string key)
		{
			JSONValue tValue;
			return mValues.TryGetValue(key, out tValue) ? tValue : null;
		}

		public string GetString(string key)
		{
			var tValue = GetValue(key);
			return tValue != null && tValue.Type == JSONValueType.String ? tValue.Str : string.Empty;
		}

		public double GetNumber(string key)
		{
			var tValue = GetValue(key);
			return tValue != null && tValue.Type == JSONValueType.Number ? tValue.Number : double.NaN;
		}

		public bool GetBoolean(string key)
		{
			var tValue = GetValue(key);
			return tValue != null && tValue.Type == JSONValueType.Boolean && tValue.Boolean;
		}

		public JSONObject GetObject(string key)
		{
			var tValue = GetValue(key);
			return tValue != null && tValue.Type == JSONValueType.Object ? tValue.Obj : null;
		}

		public JSONArray GetArray(string key)
		{
			var tValue = GetValue(key);
			return tValue != null && tValue.Type == JSONValueType.Array ? tValue.Array : null;
		}

		public override string ToString()
		{
			return "{" + string.Join(",", mValues.Select(p => JsonConvert.ToString(p.Key) + ":" + (p.Value == null ? "null" : p.Value.ToString()))) + "}";
		}
	}
}
