/*
 * A small JSON tree with a one-pass reader and writer. Parse runs ParseValue with an index i that
 * every helper shares by ref. ParseValue skips space, picks an object, array, string or bare token
 * by the next character and recurses for nested values, and each helper leaves i just past what it
 * read. Any exception, including reading past the end of the text, is caught in Parse and becomes
 * null. The base node answers empty to every query, subclasses override what they hold, and the As
 * getters parse Value with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace SelbeRix.Utils.SimpleJSON
{
	/// <summary>
	/// A JSON value: object (JSONClass), array (JSONArray) or plain value (JSONData). Reading a missing key gives
	/// a node that compares equal to null and creates the key when a value is set on it.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public virtual IEnumerable<string> Keys
		{
			get { yield break; }
		}

		public virtual int AsInt
		{
			get
			{
				int v;
				// A failed TryParse leaves v at 0, so "abc", "" or "1.5" all read as 0.
				int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
				return v;
			}
			set { }
		}

		public float AsFloat
		{
			get
			{
				float v;
				// The invariant culture takes only '.' as the decimal point: "1.5" gives 1.5,
				// while "1,5" fails and gives 0.
				float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
				return v;
			}
		}

		public bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
					return v;
				// Value is neither "true" nor "false" (case ignored), so any non-empty text counts
				// as true: "0" gives true and "" gives false.
				return !string.IsNullOrEmpty(Value);
			}
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s, true);
		}

		public static implicit operator string(JSONNode d)
		{
			// This uses the overloaded ==, so a missing-key node converts to null, not "".
			return d == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			// A missing-key node passes `== null` checks; anything else compares by reference, so
			// two values with equal text are unequal.
			if (b == null && a is JSONLazyCreator)
				return true;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public static JSONNode Parse(string aJSON)
		{
			return Parse(aJSON, false);
		}

		/// <summary>Parses JSON text; on malformed text answers null (logging the error unless silent).</summary>
		public static JSONNode Parse(string aJSON, bool silent)
		{
			try
			{
				int i = 0;
				JSONNode node = ParseValue(aJSON, ref i);
				SkipSpace(aJSON, ref i);
				// Text left over after the value fails the whole parse; for example, "1 2" throws
				// at index 2.
				if (i < aJSON.Length)
					throw new FormatException("unexpected '" + aJSON[i] + "' at " + i);
				return node;
			}
			catch (Exception e)
			{
				if (!silent)
					Debug.LogError("JSON Parse: " + e.Message);
				return null;
			}
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			// On empty or all-space text, s[i] reads past the end and throws, which Parse turns
			// into null.
			if (s[i] == '{')
			{
				JSONClass obj = new JSONClass();
				if (ParseListStart(s, ref i, '}'))
					return obj;
				do
				{
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					if (s[i++] != ':')
						throw new FormatException("':' expected at " + (i - 1));
					// If a key repeats, the last value wins.
					obj[key] = ParseValue(s, ref i);
				}
				while (ParseListNext(s, ref i, '}'));
				return obj;
			}
			if (s[i] == '[')
			{
				JSONArray arr = new JSONArray();
				if (ParseListStart(s, ref i, ']'))
					return arr;
				do
				{
					arr.Add(ParseValue(s, ref i));
				}
				while (ParseListNext(s, ref i, ']'));
				return arr;
			}
			if (s[i] == '"')
				return new JSONData(ParseString(s, ref i), true);

			int start = i;
			while (i < s.Length && ",:]} \t\r\n".IndexOf(s[i]) < 0)
				i++;
			string token = s.Substring(start, i - start);
			double number;
			// The token is kept verbatim and unquoted: 1e3 passes the number check, but AsInt
			// later reads it as 0.
			if (token != "true" && token != "false" && token != "null"
				&& !double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				throw new FormatException("bad value '" + token + "' at " + start);
			return new JSONData(token, false);
		}

		/// <summary>Steps over the opening bracket; true when the list is empty (closing bracket stepped over too).</summary>
		private static bool ParseListStart(string s, ref int i, char close)
		{
			i++;
			SkipSpace(s, ref i);
			if (s[i] != close)
				return false;
			i++;
			return true;
		}

		/// <summary>After an item: true on ',', false on the closing bracket.</summary>
		private static bool ParseListNext(string s, ref int i, char close)
		{
			SkipSpace(s, ref i);
			char c = s[i++];
			if (c == ',')
				return true;
			if (c == close)
				return false;
			throw new FormatException("',' or '" + close + "' expected at " + (i - 1));
		}

		private static string ParseString(string s, ref int i)
		{
			if (s[i++] != '"')
				throw new FormatException("string expected at " + (i - 1));
			StringBuilder sb = new StringBuilder();
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c == '\\')
				{
					c = s[i++];
					// Other escapes, such as \" \\ and \/, fall through and keep the escaped
					// character itself.
					switch (c)
					{
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber);
							i += 4;
							break;
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}

		private static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.AppendFormat("\\u{0:x4}", (int)c);
						else
							sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}
}
