/*
 * Base for scanners. A subclass starts work in BeginScan and finishes by calling one of the
 * protected reporting helpers, which turn a value or error into a ScanResult and hand it to the
 * callback with the sender and the user object. OnSucceeded and OnError mask the login password in
 * the details. The text and list OnCompleted overloads route through them after extracting or
 * combining numbers under the configured options. The static mappers move socket, ping and web
 * status codes into separate numeric ranges.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Sysavik.NetViewer.Plugins.API
{
	public abstract class Scanner
	{
		public const int UnknownError = 0;
		public const int UnknownSensorError = 10;
		public const int UnknownPluginError = 11;
		public const int TimeoutError = 20;
		public const int EmptyAddressError = 21;
		public const int InvalidAddressError = 22;
		public const int InvalidPortNumberError = 23;
		public const int UnknownUriSchemeError = 24;
		public const int AccessDeniedError = 25;
		public const int InvalidUriError = 26;
		public const int ValueOutOfRangeError = 30;
		public const int ValueNotFoundError = 31;
		public const int TextPrefixNotFoundError = 32;
		public const int ReservedCodeRange = 40000;

		private readonly string address;
		private readonly Login login;
		private readonly Dictionary<string, string> attributes;
		private readonly ScannerOptions options;
		private readonly ScanCompletedCallback callback;
		private readonly Object userObject;

		public abstract void BeginScan();

		protected Scanner(string address, ScannerOptions options, ScanCompletedCallback callback, Object userObject) : this(address, Login.Empty, options, callback, userObject)
		{ }
		protected Scanner(string address, Login login, ScannerOptions options, ScanCompletedCallback callback, Object userObject) : this(address, login, null, options, callback, userObject)
		{ }
		protected Scanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, Object userObject)
		{
			this.address = address;
			this.login = login;
			this.attributes = attributes;
			this.options = options;
			this.callback = callback;
			this.userObject = userObject;
		}
		public string Address
		{
			get
			{
				return address;
			}
		}
		public string Host
		{
			get
			{
				return ScannerUtils.GetHostFromAddress(address);
			}
		}
		public Login Login
		{
			get
			{
				return login;
			}
		}
		public Dictionary<string, string> Attributes
		{
			get
			{
				return attributes;
			}
		}
		public ScannerOptions Options
		{
			get
			{
				return options;
			}
		}
		protected void OnCompleted(ScanResult scanResult)
		{
			// Does no masking itself; the callback receives exactly this result.
			callback(this, scanResult, userObject);
		}
		protected void OnSucceeded(long longValue, string details)
		{
			details = MaskPassword(details);
			OnCompleted(ScanResult.Succeeded(longValue, details));
		}
		protected void OnSucceeded(string stringValue, string details)
		{
			details = MaskPassword(details);
			OnCompleted(ScanResult.Succeeded(stringValue, details));
		}
		[Obsolete("OnWarning is deprecated, please use OnSucceeded instead.")]
		protected void OnWarning(long value, string details)
		{
			details = MaskPassword(details);
			OnSucceeded(value, details);
		}
		protected void OnError(int errorCode, Exception ex)
		{
			StringBuilder sb = new StringBuilder();
			// Joins the messages of the exception and each inner exception, so outer "A" with
			// inner "B" gives "A\n Cause: B". A null exception gives empty details.
			for (; ex != null; ex = ex.InnerException)
			{
				if (sb.Length > 0)
				{
					sb.Append("\n Cause: ");
				}
				sb.Append(ex.Message);
			}

			OnError(errorCode, sb.ToString());
		}
		protected void OnError(int errorCode, string details)
		{
			details = MaskPassword(details);
			OnCompleted(ScanResult.Error(errorCode, details));
		}
		/// <summary>
		/// Replaces every occurrence of the plain password with eight asterisks. Details are left
		/// untouched when there is no login, no text or an empty password.
		/// </summary>
		private string MaskPassword(string details)
		{
			if (login == null || string.IsNullOrEmpty(details))
			{
				return details;
			}

			string password = SecureStringUtils.ToString(login.Password);
			if (string.IsNullOrEmpty(password))
			{
				return details;
			}

			return details.Replace(password, "********");
		}
		public virtual void Tick()
		{ }
		public static int GetSocketErrorCode(SocketError socketError)
		{
			if (socketError == SocketError.TimedOut)
			{
				return TimeoutError;
			}
			if (socketError == SocketError.SocketError || socketError == SocketError.Success)
			{
				return UnknownError;
			}
			// OperationAborted (995) and IOPending (997) get 12000 added, giving 12995 and 12997.
			// Other codes get 2000 added, so ConnectionRefused (10061) becomes 12061.
			if (socketError == SocketError.OperationAborted || socketError == SocketError.IOPending)
			{
				return (int)socketError + 12000;
			}

			return (int)socketError + 2000;
		}

		public static int GetIPStatusErrorCode(IPStatus ipStatus)
		{
			if (ipStatus == IPStatus.TimedOut)
			{
				return TimeoutError;
			}
			if (ipStatus == IPStatus.Unknown || ipStatus == IPStatus.Success)
			{
				return UnknownError;
			}

			// IPStatus failure values are returned unchanged, e.g. DestinationHostUnreachable
			// stays 11003.
			return (int)ipStatus;
		}
		public static int GetWebExceptionStatusErrorCode(WebExceptionStatus webExceptionStatus)
		{
			if (webExceptionStatus == WebExceptionStatus.Timeout)
			{
				return TimeoutError;
			}
			if (webExceptionStatus == WebExceptionStatus.Success)
			{
				return UnknownError;
			}

			// Adds 10000, so NameResolutionFailure (1) becomes 10001.
			return (int)webExceptionStatus + 10000;
		}
		protected void OnCompleted(string content, string details)
		{
			// The macro-expanded ValuePrefix must occur in the content. Parsing continues with the
			// text after its first occurrence, or with an empty string when the prefix ends the
			// content.
			if (!string.IsNullOrEmpty(options.ValuePrefix))
			{
				var prefix = ScannerUtils.ReplaceMacros(options.ValuePrefix, Address, Login, Attributes);
				var i = content.IndexOf(prefix, StringComparison.CurrentCulture);
				if (i < 0)
				{
					OnError(TextPrefixNotFoundError, details);
					return;
				}

				i += prefix.Length;
				content = i < content.Length ? content.Substring(i) : "";
			}
			// Without a regex, parsing starts at the first number, which may begin with a sign,
			// dot or comma directly before a digit. Text without one fails as ValueNotFoundError.
			if (string.IsNullOrEmpty(options.Regex))
			{
				int i = ScannerUtils.FindFirstNumber(content);
				if (i < 0)
				{
					OnError(ValueNotFoundError, details);
					return;
				}

				content = content.Substring(i);
			}
			long longValue;
			string stringValue;
			// Example with no regex and Multiplier 10: content "temp: 42 C" with prefix "temp:"
			// leaves " 42 C". The first-number step leaves "42 C", parsing reads 42, and the
			// result is 420.
			if (ScannerUtils.TryParseLong(content, options.Regex, options.Multiplier, out longValue, out stringValue))
			{
				// The inactive range is inclusive and its bounds may be given in either order. A
				// value inside it reports ValueOutOfRangeError instead of success.
				if (options.InactiveByValue &&
					ScannerUtils.Between(longValue, options.InactiveMinValue, options.InactiveMaxValue))
				{
					OnError(ValueOutOfRangeError, details);
					return;
				}

				OnSucceeded(longValue, details);
				return;
			}
			// A regex match that is not numeric is reported as a string result.
			if (!string.IsNullOrEmpty(options.Regex) && !string.IsNullOrEmpty(stringValue))
			{
				OnSucceeded(stringValue, details);
				return;
			}
			OnError(ValueNotFoundError, details);
		}
		/// <summary>
		/// Numeric items are each checked against the inactive range, and any hit fails the whole
		/// scan. The first numeric item seeds the result, and later ones are combined by Operation;
		/// operations outside the switch keep the first value.
		/// </summary>
		protected virtual void OnCompleted(List<object> values, string details)
		{
			string firstString = null;
			long result = 0;
			long cnt = 0;
			foreach (var value in values)
			{
				long longValue;
				string stringValue;
				if (DecodeValue(value, out longValue, out stringValue))
				{
					if (Options.InactiveByValue &&
						ScannerUtils.Between(longValue, Options.InactiveMinValue, Options.InactiveMaxValue))
					{
						OnError(ValueOutOfRangeError, details);
						return;
					}
					if (cnt > 0)
					{
						switch (options.Operation)
						{
							case ScannerOperation.Minimum:
								result = Math.Min(result, longValue);
								break;
							case ScannerOperation.Maximum:
								result = Math.Max(result, longValue);
								break;
							case ScannerOperation.Summary:
							case ScannerOperation.Average:
								result += longValue;
								break;
							case ScannerOperation.Last:
								result = longValue;
								break;
						}
					}
					else
					{
						result = longValue;
					}
					cnt++;
				}
				else if (string.IsNullOrEmpty(firstString) && !string.IsNullOrEmpty(stringValue))
				{
					firstString = stringValue;
				}
			}
			if (cnt > 0)
			{
				if (options.Operation == ScannerOperation.Average)
				{
					// Divides the sum by the count and rounds, so 1, 2 and 4 give 7 / 3 = 2.33,
					// reported as 2.
					result = (long)Math.Round(1.0 * result / cnt);
				}

				OnSucceeded(result, details);
			}
			else if (firstString != null)
			{
				OnSucceeded(firstString, details);
			}
			else
			{
				OnError(ValueNotFoundError, details);
			}
		}
		/// <summary>
		/// Per-item decoding hook; the default parses with the configured regex and multiplier.
		/// </summary>
		protected virtual bool DecodeValue(object value, out long longValue, out string stringValue)
		{
			return ScannerUtils.TryParseLong(value, options.Regex, options.Multiplier, out longValue, out stringValue);
		}
	}
}
