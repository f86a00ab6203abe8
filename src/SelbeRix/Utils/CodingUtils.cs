using System;
using System.Text.RegularExpressions;

namespace SelbeRix.Utils
{
	public static class CodingUtils
	{
		/// <summary>Keeps only the hexadecimal digits of an id ("a1b2-c3" → "a1b2c3"); native calls may answer null.</summary>
		public static string ReplaceNoneHex(string text)
		{
			return text == null ? null : Regex.Replace(text, "[^0-9a-fA-F]", "");
		}

		public static bool IsStringNullEmptyOrAllZero(string text)
		{
			// "", "000" and null all count as empty; "0a0" does not, because "a" is left after
			// trimming.
			return text == null || text.Trim('0').Length == 0;
		}

		public static string GenerateRandomId()
		{
			// "N" gives 32 hex digits with no dashes.
			return Guid.NewGuid().ToString("N");
		}
	}
}
