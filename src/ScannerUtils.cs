/*
 * Shared scanner helpers. They pull the host and port out of quoted, UNC, URL, bracketed IPv6 and
 * host:port addresses. They parse numbers leniently, with optional regex extraction and scaling,
 * and expand address, login, DNS and attribute macros. The text parse tries the whole string, then
 * a hand-built numeric prefix, and hands leftover text back through stringValue so callers can
 * fall back to a string result.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.API
{
	public static class ScannerUtils
	{
		private const string MACRO_ADDRESS    = "ADDRESS";
		private const string MACRO_IP         = "IP";
		private const string MACRO_IPV4       = "IPV4";
		private const string MACRO_IPv4       = "IPv4";
		private const string MACRO_IPV6       = "IPV6";
		private const string MACRO_IPv6       = "IPv6";
		private const string MACRO_HOST       = "HOST";
		private const string MACRO_USER       = "LOGIN_USER";
		private const string MACRO_PASSWORD   = "LOGIN_PASSWORD";

		public static string GetHostFromAddress(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return "";
			}
			if (address.StartsWith("\"") && address.EndsWith("\""))
			{
				address = address.Substring(1, address.Length - 2);
			}
			int n;
			if (address.StartsWith("\\\\", StringComparison.Ordinal) ||
				address.StartsWith("//", StringComparison.Ordinal))
			{
				if (address.Length == 2)
				{
					return "";
				}
				n = address.IndexOfAny(new char[] { '\\', '/' }, 2);
				if (n >= 0)
				{
					return address.Substring(2, n - 2);
				}

				return address.Substring(2);
			}

			n = address.IndexOf("://", StringComparison.Ordinal);
			if (n >= 0)
			{
				n += 3;
				if (n >= address.Length)
				{
					return "";
				}

				int p = address.IndexOfAny(new char[] { '\\', '/' }, n);
				if (p >= 0)
				{
					address = address.Substring(n, p - n);
				}
				else
				{
					address = address.Substring(n);
				}
			}
			if (address.StartsWith("[", StringComparison.Ordinal) && address.Length > 1)
			{
				int p = address.IndexOf(']', 1);
				if (p >= 0)
				{
					// IPv6 address w/ or w/o port
					return address.Substring(1, p-1);
				}
			}

			n = address.IndexOf(':');

			if (n >= 0 && n < address.Length - 1 && address.IndexOf(':', n + 1) >= 0)
			{
				// This IPv6 address
				return address;
			}

			if (n >= 0)
			{
				return address.Substring(0, n);
			}

			return address;
		}
		public static int GetPortFromAddressDef(string address, int defaultPort)
		{
			if (string.IsNullOrEmpty(address) || address.IndexOf(':') < 0)
			{
				return defaultPort;
			}
			if (address.StartsWith("\"") && address.EndsWith("\""))
			{
				address = address.Substring(1, address.Length - 2);
			}
			if (address.StartsWith("\\\\", StringComparison.Ordinal) ||
				address.StartsWith("//", StringComparison.Ordinal))
			{
				return defaultPort;
			}

			var n = address.IndexOf("://", StringComparison.Ordinal);
			if (n >= 0)
			{
				n += 3;
				if (n >= address.Length)
				{
					return defaultPort;
				}
				var m = address.IndexOfAny(new char[] { '\\', '/' }, n);
				if (m >= 0)
				{
					address = address.Substring(n, m - n);
				}
				else
				{
					address = address.Substring(n);
				}
			}
			if (address.StartsWith("[", StringComparison.Ordinal) && address.Length > 1)
			{
				int k;
				var i = address.IndexOf(']', 1);
				if (i >= 0 && i + 2 < address.Length &&
					address[i + 1] == ':' && int.TryParse(address.Substring(i + 2), out k))
				{
					return k;
				}
				return defaultPort;
			}

			n = address.IndexOf(':');
			if (n >= 0 && n < address.Length - 1 && address.IndexOf(':', n + 1) >= 0)
			{
				// This IPv6 address
				return defaultPort;
			}

			int j;
			if (n >= 0 && n + 1 < address.Length && int.TryParse(address.Substring(n + 1), out j))
			{
				return j;
			}

			return defaultPort;
		}
		/// <summary>
		/// Inclusive, with bounds in either order: Between(5, 10, 1) is true.
		/// </summary>
		public static bool Between(long value, long from, long to)
		{
			return value >= Math.Min(from, to) && value <= Math.Max(from, to);
		}
		/// <summary>
		/// Non-string values are converted to decimal and scaled, so a boxed 1.5 with k = 2 gives
		/// 3. Any conversion or overflow error falls back to parsing ToString().
		/// </summary>
		public static bool TryParseLong(object value, string regex, decimal k, out long longValue, out string stringValue)
		{
			if (value == null)
			{
				longValue = 0;
				stringValue = null;
				return false;
			}
			if (value is string sValue)
			{
				return TryParseLong(sValue, regex, k, out longValue, out stringValue);
			}

			try
			{
				longValue = (long)(Convert.ToDecimal(value) * k);
				stringValue = null;
				return true;
			}
			catch
			{
			}

			return TryParseLong(value.ToString(), regex, k, out longValue, out stringValue);
		}
		public static bool TryParseLong(string s, string regex, decimal k, out long longValue, out string stringValue)
		{
			longValue = 0;
			stringValue = null;
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}

			decimal d;
			if (!string.IsNullOrEmpty(regex))
			{
				// With a regex, only the extracted text is parsed. Extracted text that is not
				// numeric is returned in stringValue.
				s = FindRegex(s, regex);
				if (string.IsNullOrEmpty(s))
				{
					return false;
				}
				if (TryParseDecimal(s, out decimal n))
				{
					return TryScale(n, k, out longValue);
				}
				stringValue = s;
				return false;
			}
			if (TryParseDecimal(s, out d))
			{
				return TryScale(d, k, out longValue);
			}
			if (!IsNumber(s, 0))
			{
				stringValue = s;
				return false;
			}

			// Builds a numeric prefix from digits and a leading sign. The first dot or comma
			// becomes '.', apostrophes are skipped, and a second separator or any other character
			// ends it, so "1'234 ms" becomes "1234".
			var sb = new StringBuilder();
			bool hasDot = false;
			foreach (var c in s)
			{
				if (char.IsDigit(c) || ((c == '-' || c == '+') && sb.Length == 0))
				{
					sb.Append(c);
					continue;
				}
				if (c == '.' || c == ',')
				{
					if (!hasDot)
					{
						sb.Append('.');
						hasDot = true;
						continue;
					}
				}
				if (c == '\'')
				{
					continue;
				}
				break;
			}

			if (TryParseDecimal(sb.ToString(), out d))
			{
				return TryScale(d, k, out longValue);
			}

			// If the prefix still fails to parse, the original text is handed back as stringValue.
			stringValue = s;
			return false;
		}
		/// <summary>
		/// Scales d by k; a result outside the long range gives false.
		/// </summary>
		static bool TryScale(decimal d, decimal k, out long longValue)
		{
			try
			{
				// The conversion truncates toward zero, so d = 1.99 with k = 1 gives 1.
				longValue = (long)(d * k);
				return true;
			}
			catch (OverflowException)
			{
				longValue = 0;
				return false;
			}
		}
		/// <summary>
		/// Example: "abc -7" gives 4 because the minus sign is directly followed by a digit, while
		/// "x-" gives -1.
		/// </summary>
		public static int FindFirstNumber(string s)
		{
			int n = s.Length;
			for (int i = 0; i < n; i++)
			{
				if (IsNumber(s, i))
				{
					return i;
				}
			}

			return -1;
		}
		/// <summary>
		/// A sign, dot or comma counts only when a digit follows it, so one at the end of the
		/// string is not a number.
		/// </summary>
		static bool IsNumber(string s, int i)
		{
			var c = s[i];
			if (!char.IsDigit(c))
			{
				if (c == '-' || c == '+' || c == '.' || c == ',')
				{
					if (i < s.Length - 1)
					{
						return char.IsDigit(s[i + 1]);
					}
				}

				return false;
			}

			return true;
		}
		/// <summary>
		/// Returns the value of the last successful group, so "t=(\d+)" on "t=42" gives "42" rather
		/// than "t=42". No match gives null, and an invalid pattern makes the Regex constructor
		/// throw.
		/// </summary>
		static string FindRegex(string s, string regex)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}
			var rx = new Regex(regex);
			var m = rx.Match(s);
			string result = null;
			foreach (Group g in m.Groups)
			{
				if (g.Success)
				{
					result = g.Value;
				}
			}

			return result;
		}
		public static bool TryParseDecimal(string s, out decimal d)
		{
			// Tries the current UI culture before the invariant one. In an en-US UI culture "1,5"
			// reads as 15, because the comma is a group separator there.
			return decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentUICulture, out d) || decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
		}

		public static bool ContainsIPMacro(string s)
		{
			// Case-sensitive substring test, so any name starting with IP after a percent sign
			// matches.
			return s.Contains("%IP");
		}
		public static string ReplaceMacros(string s, string address, Login login, Dictionary<string, string> attributes = null)
		{
			return MacroProcessor.ReplaceMacros(s, (field, sb) =>
			{
				switch (field)
				{
					case MACRO_ADDRESS:
						sb.Append(address);
						return true;
					case MACRO_HOST:
						sb.Append(ScannerUtils.GetHostFromAddress(address));
						return true;
					case MACRO_IP:
						// The DNS-based macros append the first cached address, or nothing when
						// none is found, and still report the field as handled.
						var ads = DnsCache.FindIPAddresses(ScannerUtils.GetHostFromAddress(address));
						if (ads != null && ads.Length > 0)
						{
							sb.Append(ads[0]);
						}
						return true;
					case MACRO_IPV4:
					case MACRO_IPv4:
						var ad4 = DnsCache.FindIPV4Addresses(ScannerUtils.GetHostFromAddress(address));
						if (ad4 != null && ad4.Length > 0)
						{
							sb.Append(ad4[0]);
						}
						return true;
					case MACRO_IPV6:
					case MACRO_IPv6:
						var ad6 = DnsCache.FindIPV6Addresses(ScannerUtils.GetHostFromAddress(address));
						if (ad6 != null && ad6.Length > 0)
						{
							sb.Append(ad6[0]);
						}
						return true;
					case MACRO_USER:
						sb.Append(login.User != null ? login.User : "");
						return true;
					case MACRO_PASSWORD:
						sb.Append(SecureStringUtils.ToString(login.Password));
						return true;
					default:
						string val;
						// Unknown names are looked up in attributes; returning false means this
						// callback supplied no value.
						if (attributes != null && attributes.TryGetValue(field, out val))
						{
							sb.Append(val);
							return true;
						}
						break;
				}
				return false;
			});
		}
		public static void Dispose(IAsyncResult res)
		{
			// Disposes the wait handle of an asynchronous result and ignores any exception from
			// doing so.
			try
			{
				res.AsyncWaitHandle.Dispose();
			}
			catch
			{
			}
		}
	}
}
