using System.Globalization;

namespace SelbeRix.Utils.SimpleJSON
{
	/// <summary>What reading a missing key gives: equal to null; setting AsInt on it adds the key to its object.</summary>
	public class JSONLazyCreator : JSONNode
	{
		private readonly JSONNode parent;
		private readonly string key;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		public override JSONNode this[string aKey]
		{
			// A key below a missing key gives another creator, whose indexer setter is the base
			// one and does nothing, so values set there are not kept.
			get { return new JSONLazyCreator(this, aKey); }
		}

		public override int AsInt
		{
			// For example obj["n"].AsInt = 3 on a missing "n" adds "n":3 to obj.
			set { parent[key] = new JSONData(value.ToString(CultureInfo.InvariantCulture), false); }
		}

		public override string ToString()
		{
			// A missing key prints as nothing.
			return "";
		}
	}
}
