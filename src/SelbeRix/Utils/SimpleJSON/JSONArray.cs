/*
 * An array node that keeps its children in a list in insertion order. Enumeration and Childs
 * expose that list. ToString joins each child's ToString with commas inside brackets: children
 * written as 1 and 2 give [1,2], and an empty array gives [].
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SelbeRix.Utils.SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private readonly List<JSONNode> list = new List<JSONNode>();

		public void Add(JSONNode item)
		{
			list.Add(item);
		}

		public override IEnumerable<JSONNode> Childs
		{
			get { return list; }
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				sb.Append(list[i].ToString());
			}
			return sb.Append(']').ToString();
		}
	}
}
