/*
 * A WPF text box bound to a long Value kept within MinValue and MaxValue. Assigning Value clamps
 * it, rewrites Text and raises the bubbling ValueChanged routed event, while user edits are parsed
 * back in OnTextChanged. Bad or out-of-range text turns the border red and leaves Value at its
 * last accepted number; on keyboard focus the whole text is selected.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sysavik.NetViewer.Plugins.API;

public class LongTextBox : TextBox
{
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent (
        "ValueChanged", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (LongTextBox));

    public event RoutedEventHandler ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }

    private long minValue = long.MinValue;
    private long maxValue = long.MaxValue;

    private long value = 0;
    /// <summary>
    /// While this flag is set, assigning Value even to its current number rewrites Text, which
    /// replaces the invalid input and clears the flag.
    /// </summary>
    private bool isErroneous = false;   // Строка ввода не является корректным целым числом

    public LongTextBox()
    {
        SetResourceReference(StyleProperty, typeof (TextBox));
        Text = value.ToString();
    }

    public long Value
    {
        get => value;
        set
        {
            if (value < minValue)
                value = minValue;
            if (value > maxValue)
                value = maxValue;

            if (this.value != value || isErroneous)
            {
                this.value = value;
                Text = value.ToString();
                OnValueChanged();
            }
        }
    }

    public long MinValue
    {
        get => minValue;
        set
        {
            // The bound is stored first so the Value setter clamps against it: raising MinValue to
            // 5 while Value is 3 sets Value to 5 and raises ValueChanged.
            minValue = value;
            if (Value < minValue)
                Value = minValue;
        }
    }

    public long MaxValue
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
        if (TryParseLong(Text.Trim(), out var v) && v >= minValue && v <= maxValue)
        {
            isErroneous = false;
            ClearValue(Control.BorderBrushProperty);
            // Only a different number raises the event: typing 007 while Value is 7 parses to 7
            // and raises nothing.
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

    private static bool TryParseLong(string s, out long value) =>
        long.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentUICulture, out value) ||
        long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);

    protected virtual void OnValueChanged() => RaiseEvent(new RoutedEventArgs(ValueChangedEvent, this));

    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnGotKeyboardFocus(e);
        SelectionLength = 0;
        // Deferred through the dispatcher so the selection is made once the focus change has been
        // processed.
        Dispatcher.BeginInvoke(SelectAll);
    }
}
