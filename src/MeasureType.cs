namespace Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Values are stored as numbers, so existing entries must not be renumbered.
/// </summary>
public enum MeasureType
{
    Current     = 0,    // текущее значение
    Delta       = 1,    // изменение за период
    Speed       = 2     // скорость изменения (значение за секунду)
}
