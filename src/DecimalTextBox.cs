/*
 * A WPF text box that holds a decimal Value within MinValue and MaxValue. Assigning Value clamps
 * it, rewrites Text and raises the bubbling ValueChanged routed event. Typing goes the other way
 * through OnTextChanged, which takes the text only if it parses and lies in range. Otherwise the
 * border turns red, an error flag is set and Value keeps its last good number.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sysavik.NetViewer.Plugins.API;

public class DecimalTextBox : TextBox
{
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent (
        "ValueChanged", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (DecimalTextBox));

    public event RoutedEventHandler ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }

    private decimal minValue = decimal.MinValue;
    private decimal maxValue = decimal.MaxValue;

    private decimal value = 0;
    private bool isErroneous = false;   // Строка ввода не является корректным десятичным числом

    public DecimalTextBox()
    {
        SetResourceReference(StyleProperty, typeof (TextBox));
        Text = value.ToString(CultureInfo.CurrentUICulture);
    }

    public decimal Value
    {
        get => value;
        set
        {
            if (value < minValue)
                value = minValue;
            if (value > maxValue)
                value = maxValue;

            // The error flag forces a rewrite even for an equal value, which replaces bad text.
            // this.value is assigned before Text because setting Text runs OnTextChanged, which
            // then sees no change and raises no second event.
            if (this.value != value || isErroneous)
            {
                this.value = value;
                Text = value.ToString(CultureInfo.CurrentUICulture);
                OnValueChanged();
            }
        }
    }

    public decimal MinValue
    {
        get => minValue;
        set
        {
            minValue = value;
            if (Value < minValue)
                Value = minValue;
        }
    }

    public decimal MaxValue
    {
        get => maxValue;
        set
        {
            maxValue = value;
            if (Value > maxValue)
                Value = maxValue;
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        if (TryParseDecimal(Text.Trim(), out var v) && v >= minValue && v <= maxValue)
        {
            isErroneous = false;
            ClearValue(Control.BorderBrushProperty);
            if (value != v)
            {
                value = v;
                OnValueChanged();
            }
        }
        else
        {
            isErroneous = true;
            BorderBrush = Brushes.Red;
        }
    }

    /// <summary>
    /// Text that the current UI culture rejects is retried with invariant rules, so a dot-decimal
    /// entry such as 1.5 can still be accepted.
    /// </summary>
    private static bool TryParseDecimal(string s, out decimal value) =>
        decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentUICulture, out value) ||
        decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out value);

    protected virtual void OnValueChanged() => RaiseEvent(new RoutedEventArgs(ValueChangedEvent, this));
}
