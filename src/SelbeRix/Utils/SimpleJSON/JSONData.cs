using System.Globalization;

namespace SelbeRix.Utils.SimpleJSON
{
	/// <summary>A plain JSON value: a string (quoted) or a number, true, false or null (written as is).</summary>
	public class JSONData : JSONNode
	{
		private string data;
		private bool quoted;

		public JSONData(string data, bool quoted)
		{
			this.data = data;
			this.quoted = quoted;
		}

		public override string Value
		{
			get { return data; }
			set
			{
				// Setting Value always makes the value a quoted string, even when it looks like a
				// number.
				data = value;
				quoted = true;
			}
		}

		public override int AsInt
		{
			set
			{
				// The number is written unquoted in invariant culture, for example 5 → 5.
				data = value.ToString(CultureInfo.InvariantCulture);
				quoted = false;
			}
		}

		public override string ToString()
		{
			return quoted ? Quote(data) : data;
		}
	}
}
