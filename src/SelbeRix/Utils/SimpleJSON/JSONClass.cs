/*
 * An object node that stores its children in a dictionary keyed by name. Reading a missing key
 * gives a JSONLazyCreator bound to this object and key rather than null, and setting a key
 * replaces any earlier value. ToString writes each pair as a quoted key, a colon and the child's
 * own text.
 */
using System.Collections.Generic;
using System.Text;

namespace SelbeRix.Utils.SimpleJSON
{
	/// <summary>A JSON object: keys in the order they were added.</summary>
	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
			}
			set { dict[aKey] = value; }
		}

		public override IEnumerable<JSONNode> Childs
		{
			get { return dict.Values; }
		}

		public override IEnumerable<string> Keys
		{
			get { return dict.Keys; }
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> pair in dict)
			{
				// sb holds only "{" until the first pair is written, so a length above 1 means a
				// comma is needed.
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append(Quote(pair.Key)).Append(':').Append(pair.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}
