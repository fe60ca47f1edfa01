/*
 * Scanner options whose default measurement unit is milliseconds; loading stays in the base class.
 */
namespace Sysavik.NetViewer.Plugins.API;

public class ResponseTimeOptions : ScannerOptions
{
    public ResponseTimeOptions(IOptionsLoader loader) : base(loader) {}

    protected override MeasurementUnit DefaultUnit => MeasurementUnit.MSec;
}
