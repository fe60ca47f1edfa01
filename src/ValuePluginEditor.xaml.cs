/*
 * WPF user control that edits a scanner's value settings: Init copies ScannerOptions into the
 * controls, and Apply reads them back, parsing the values text with ValueDecoder. The
 * inactive-range panel is enabled only while the inactive checkbox is ticked. UpdateState keeps
 * the two in step, and both Init and the checkbox handler call it. Unit and Multiplier wrap the
 * unit combo box and the multiplier editor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Interaction logic for ValuePluginEditor.xaml
/// </summary>
public partial class ValuePluginEditor : UserControl, IPluginEditor
{
    public ValuePluginEditor()
    {
        InitializeComponent();
    }

    public void Init(ScannerOptions options)
    {
        // The handlers are detached while Init sets the checkbox, so loading does not run the
        // focus logic; they are reattached at the end.
        cbInactive.Checked -= cbInactive_CheckedChanged;
        cbInactive.Unchecked -= cbInactive_CheckedChanged;

        edRegEx.Text            = options.Regex;
        Unit                    = options.Unit;
        Multiplier              = options.Multiplier;
        cbInactive.IsChecked    = options.InactiveByValue;

        edInactiveMin.MinValue  = long.MinValue;
        edInactiveMin.MaxValue  = long.MaxValue;
        edInactiveMin.Value     = options.InactiveMinValue;

        edInactiveMax.MinValue  = long.MinValue;
        edInactiveMax.MaxValue  = long.MaxValue;
        edInactiveMax.Value     = options.InactiveMaxValue;

        edValues.Text = options.Values.Text;

        UpdateState();

        if(options.IsWizard)
        {
            // Hidden keeps the control's layout space, unlike Collapsed, and the control still
            // holds the loaded values for Apply.
            Visibility = Visibility.Hidden;
        }

        cbInactive.Checked      += cbInactive_CheckedChanged;
        cbInactive.Unchecked    += cbInactive_CheckedChanged;
    }

    public void Apply(ScannerOptions options)
    {
        options.Regex               = edRegEx.Text.Trim();
        options.Unit                = Unit;
        options.Multiplier          = Multiplier;
        // An indeterminate (null) checkbox counts as unchecked.
        options.InactiveByValue     = cbInactive.IsChecked ?? false;
        options.InactiveMinValue    = edInactiveMin.Value;
        options.InactiveMaxValue    = edInactiveMax.Value;
        options.Values              = ValueDecoder.Parse(edValues.Text);
    }

    private void UpdateState()
    {
        panelInactive.IsEnabled = cbInactive.IsChecked ?? false;
    }

    public MeasurementUnit Unit
    {
        get
        {
            // The index is cast straight to the enum, so with no selection the index -1 becomes an
            // undefined unit.
            return (MeasurementUnit) edMeasurementUnit.SelectedIndex;
        }

        set
        {
            edMeasurementUnit.SelectedIndex = (int) value;
        }
    }

    public decimal Multiplier
    {
        get
        {
            return edMultiplier.Value;
        }

        set
        {
            edMultiplier.Value = value;
        }
    }

    private void cbInactive_CheckedChanged(object sender, RoutedEventArgs e)
    {
        UpdateState();

        // Focus moves to the minimum editor only when that editor is enabled.
        if(edInactiveMin.IsEnabled)
        {
            edInactiveMin.Focus();
        }
    }
}
