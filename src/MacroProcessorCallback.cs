using System.Text;

namespace Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Returns true when field was handled and its text appended to sb.
/// </summary>
public delegate bool MacroProcessorCallback(string field, StringBuilder sb);
