/*
 * Extends response-time options with a port, which defaults to 139 when the key is missing and is
 * always saved.
 */
namespace Sysavik.NetViewer.Plugins.API
{
	public class SocketOptions : ResponseTimeOptions
	{
		public SocketOptions(IOptionsLoader loader) : base(loader)
		{
			Port     = loader.GetIntDef("Port", 139);
		}
		public override void Save(IOptionsWriter writer)
		{
			base.Save(writer);
			writer.SetInt("Port", Port);
		}
		public int Port
		{
			get;
			set;
		}
	}
}
