// Replaces the UnityScript runtime (UnityScript.Lang.dll): the dynamic Array and the parseInt builtin.
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public int length
		{
			get => Count;
			set { if (value < Count) RemoveRange(value, Count - value); else while (Count < value) Add(null); }
		}
	}

	public static class UnityBuiltins
	{
		// UnityScript parseInt: leading sign and digits after blanks; 0 when none.
		public static int parseInt(string value)
		{
			if (value == null) return 0;
			string s = value.Trim();
			int end = s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0;
			while (end < s.Length && char.IsDigit(s[end])) end++;
			int.TryParse(s.Substring(0, end), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int n);
			return n;
		}
	}
}
