/*
 * Holds one scan outcome as an immutable value. It carries a state, a long or string value on
 * success, an error code on failure, and detail text. Instances come only from the static
 * factories or the shared Unknown value.
 */
namespace Sysavik.NetViewer.Plugins.API
{
	public class ScanResult
	{
		public static ScanResult Unknown = new ScanResult(ResultState.Unknown, 0, null, "");

		private readonly ResultState state;
		/// <summary>
		/// Holds the numeric value when Active and the error code when Inactive. LongValue and
		/// ErrorCode each return 0 in the other state.
		/// </summary>
		private readonly long valueOrCode;
		private readonly string stringValue;
		private readonly string details;

		private ScanResult(ResultState state, long valueOrCode, string stringValue, string details)
		{
			this.state = state;
			this.valueOrCode = valueOrCode;
			this.details = details != null ? details : "";
			this.stringValue = stringValue;
		}
		public ResultState State
		{
			get
			{
				return state;
			}
		}
		public long LongValue
		{
			get
			{
				if (state == ResultState.Inactive)
				{
					return 0;
				}

				return valueOrCode;
			}
		}
		public string StringValue
		{
			get
			{
				if (state == ResultState.Inactive)
				{
					return null;
				}

				return stringValue;
			}
		}
		public int ErrorCode
		{
			get
			{
				if (state != ResultState.Inactive)
				{
					return 0;
				}

				return (int)valueOrCode;
			}
		}
		public string Details
		{
			get
			{
				return details;
			}
		}

		public static ScanResult Succeeded(long value, string details)
		{
			return new ScanResult(ResultState.Active, value, null, details);
		}
		public static ScanResult Succeeded(string value, string details)
		{
			// Cuts text over 255 characters to 252 characters plus "...", so a 300-character value
			// is stored as exactly 255.
			if (value != null && value.Length > 255)
			{
				value = value.Substring(0, 252) + "...";
			}

			return new ScanResult(ResultState.Active, 0, value, details);
		}
		public static ScanResult Error(int errorCode, string details)
		{
			return new ScanResult(ResultState.Inactive, errorCode, null, details);
		}
	}
}
