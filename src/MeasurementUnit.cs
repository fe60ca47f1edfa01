/*
 * Lists the units a measured value can be shown in, grouped by quantity, with implicit sequential
 * values counting up from None = 0.
 */
namespace Sysavik.NetViewer.Plugins.API;

public enum MeasurementUnit
{
    /// <summary>
    /// ValuePluginEditor maps these values directly to combo box indexes, so member order must
    /// match the item order, and inserting a member renumbers every later one.
    /// </summary>
    None = 0,
    Pieces,

    Bits,
    KBits,
    MBits,
    GBits,

    Bytes,
    KBytes,
    MBytes,
    GBytes,

    BitsPerSec,
    KBitsPerSec,
    MBitsPerSec,
    GBitsPerSec,

    BytesPerSec,
    KBytesPerSec,
    MBytesPerSec,
    GBytesPerSec,

    Hz,
    KHz,
    MHz,
    GHz,


    Celsius,
    TenthsCelsius,

    Fahrenheit,
    TenthsFahrenheit,

    Nm,
    Mkm,
    Mm,
    Sm,
    Dm,
    M,
    Km,

    mA,
    A,

    mV,
    V,

    W,
    KW,
    MW,
    GW,

    NSec,
    MkSec,
    MSec,
    TenMSec,
    Sec,
    Min,
    Hours,
    Days,

    Percent,
    TenthsPercent,

    PercentCoefficient,

    dBm,
    TenthsDBm,
}
