using System.Text;

namespace Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Presumably returns true when field was handled and its text appended to sb.
/// </summary>
public delegate bool MacroProcessorCallback(string field, StringBuilder sb);
