/*
 * Editor for the common scanner settings: Init copies timeout, check count and check delay from
 * the options into the fields, and Apply writes them back.
 */
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API;

public partial class GeneralPluginEditor : UserControl, IPluginEditor
{
    public GeneralPluginEditor()
    {
        InitializeComponent();
    }

    public void Init(ScannerOptions options)
    {
        edTimeout.Value = options.TimeoutSec;
        edTimeout.MinValue = 1;
        edCheckCount.Value = options.CheckCount;
        edCheckDelay.Value = options.CheckDelayMs;

        // In wizard mode the check count and delay fields are only hidden; Apply still copies
        // their values back.
        if (options.IsWizard)
        {
            lbCheckCount.Visibility = System.Windows.Visibility.Collapsed;
            edCheckCount.Visibility = System.Windows.Visibility.Collapsed;
            lbCheckDelay.Visibility = System.Windows.Visibility.Collapsed;
            edCheckDelay.Visibility = System.Windows.Visibility.Collapsed;
        }
    }

    public void Apply(ScannerOptions options)
    {
        options.TimeoutSec = edTimeout.Value;
        options.CheckCount = edCheckCount.Value;
        options.CheckDelayMs = edCheckDelay.Value;
    }
}
