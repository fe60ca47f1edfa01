/*
 * A string-to-string dictionary type adding no members of its own.
 */
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.API
{
	public class Translation : Dictionary<string, string>
	{
		public Translation()
		{
		}
	}
}
