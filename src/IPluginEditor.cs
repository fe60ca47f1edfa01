/*
 * Editor contract: ValuePluginEditor's Init loads ScannerOptions, and its Apply writes them back.
 */
using System.Windows;

namespace Sysavik.NetViewer.Plugins.API;

public interface IPluginEditor
{
    void Init(ScannerOptions options);
    void Apply(ScannerOptions options);
}
