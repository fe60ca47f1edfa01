/*
 * Parses multi-line "key=value" text into lookup tables that map a raw value to its display text,
 * so "1=Up\n2 = Down" decodes 2 as "Down" and "1" as "Up". Lines lacking '=', a key or a value are
 * skipped, and a later duplicate key wins. Keys that parse as integers also go into the numeric
 * table.
 */
using System;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.API
{
	public class ValueDecoder
	{
		public static ValueDecoder Empty = new ValueDecoder("");
		public readonly string Text;

		private readonly Dictionary<string, string> s2s;
		private readonly Dictionary<long, string> l2s;

		/// <summary>
		/// The maps stay null until a valid line is found, and both TryDecode methods treat null as
		/// no entries.
		/// </summary>
		ValueDecoder(string text)
		{
			this.Text = text;

			var ss = Text.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			foreach (var s in ss)
			{
				var line = s.Trim();
				var i = line.IndexOf('=');
				if (i < 0 || i == line.Length - 1)
				{
					continue;
				}

				var key = line.Substring(0, i).Trim();
				var value = line.Substring(i + 1).Trim();
				if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
				{
					continue;
				}

				if (s2s == null)
				{
					s2s = new Dictionary<string, string>();
				}

				s2s[key] = value;

				long lKey;
				if (long.TryParse(key, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lKey))
				{
					if (l2s == null)
					{
						l2s = new Dictionary<long, string>();
					}

					l2s[lKey] = value;
				}
			}
		}
		public static ValueDecoder Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Empty;
			}

			return new ValueDecoder(text);
		}
		public bool TryDecode(long longValue, out string result)
		{
			if (l2s != null)
			{
				return l2s.TryGetValue(longValue, out result);
			}

			result = null;
			return false;
		}
		public bool TryDecode(string stringValue, out string result)
		{
			if (s2s != null)
			{
				return s2s.TryGetValue(stringValue, out result);
			}

			result = null;
			return false;
		}
	}
}
