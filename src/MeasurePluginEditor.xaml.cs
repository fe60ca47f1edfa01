/*
 * Editor for the measurement type: Init shows the stored MeasureType, Apply writes the selection
 * back, and wizard mode collapses the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API;

public partial class MeasurePluginEditor : UserControl, IPluginEditor
{
    public MeasurePluginEditor()
    {
        InitializeComponent();
    }

    public void Init(ScannerOptions options)
    {
        Measure = options.Measure;

        if (options.IsWizard)
            Visibility = Visibility.Collapsed;
    }

    public void Apply(ScannerOptions options)
    {
        options.Measure = Measure;
    }

    /// <summary>
    /// The enum maps to the item index of edMeasure by integer cast, so item order must match
    /// MeasureType values.
    /// </summary>
    public MeasureType Measure
    {
        get => (MeasureType)edMeasure.SelectedIndex;
        set => edMeasure.SelectedIndex = (int)value;
    }
}
