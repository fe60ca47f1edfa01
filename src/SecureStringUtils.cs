/*
 * Converts between SecureString and plain strings, copying through an unmanaged BSTR that is freed
 * after reading. Null or empty input gives "" in one direction and null in the other.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace Sysavik.NetViewer.Plugins.API
{
	public static class SecureStringUtils
	{
		public static string ToString(SecureString password)
		{
			if (password == null || password.Length == 0)
			{
				return "";
			}

			var p = Marshal.SecureStringToBSTR(password);
			string s = Marshal.PtrToStringBSTR(p);
			Marshal.FreeBSTR(p);
			return s;
		}
		public static SecureString FromString(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return null;
			}
			var ret = new SecureString();
			foreach (var c in password)
			{
				ret.AppendChar(c);
			}

			return ret;
		}
	}
}
