/*
 * Fixes the port at construction: an explicit port in the address wins, e.g. "srv:8080" gives
 * 8080; otherwise Options.Port is used.
 */
namespace Sysavik.NetViewer.Plugins.API
{
	public abstract class SocketScanner : DnsScanner
	{
		private readonly int port;

		public SocketScanner(string address, SocketOptions options, ScanCompletedCallback callback, object userObject) : base(address, options, callback, userObject)
		{
			port = ScannerUtils.GetPortFromAddressDef(address, options.Port);
		}
		public new SocketOptions Options
		{
			get
			{
				return (SocketOptions)base.Options;
			}
		}
		public int Port
		{
			get
			{
				return port;
			}
		}
	}
}
