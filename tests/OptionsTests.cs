/*
 * Checks how options objects read from and write to a DictionaryOptions store. The tests cover
 * defaults for missing keys, combined unit names that carry a multiplier, and which keys Save
 * writes back.
 */
namespace Sysavik.NetViewer.Plugins.API.Tests;

public class OptionsTests
{
    [Fact]
    public void SocketOptionsLoadAndSaveWhatDiffersFromTheDefaults()
    {
        var options = new SocketOptions(DictionaryOptions.Parse("Timeout=7", "CheckDelay=250", "Unit=HundredMkSec", "Values=1=up"));

        // Unit=HundredMkSec is split into unit MkSec and multiplier 100. CheckCount stays at its
        // default of 3 and Port at its default of 139.
        Assert.Equal((7, 3, MeasurementUnit.MkSec, 100m, 139), (options.TimeoutSec, options.CheckCount, options.Unit, options.Multiplier, options.Port));
        Assert.True(options.Values.TryDecode(1, out var text));
        Assert.Equal("up", text);

        var saved = new DictionaryOptions();
        options.Save(saved);
        // Save writes the split form, Unit=MkSec and Multiplier=100, not the combined name it
        // read. It also writes Port=139 even though that was only the default.
        Assert.Equal(DictionaryOptions.Parse("Timeout=7", "CheckDelay=250", "Unit=MkSec", "Multiplier=100", "Values=1=up", "Port=139"), saved);
    }

    [Theory]
    [InlineData("TenNSec", MeasurementUnit.NSec, 10)]
    [InlineData("HundredNSec", MeasurementUnit.NSec, 100)]
    [InlineData("TenMkSec", MeasurementUnit.MkSec, 10)]
    [InlineData("HundredMSec", MeasurementUnit.MSec, 100)]
    [InlineData("kbytes", MeasurementUnit.KBytes, 1)]
    [InlineData("furlongs", MeasurementUnit.None, 1)]
    public void UnitNamesSetTheUnitAndItsMultiplier(string name, MeasurementUnit unit, int multiplier)
    {
        // Each combined name sets unit and multiplier together, and an unknown name gives None
        // with multiplier 1.
        var options = new ScannerOptions(DictionaryOptions.Parse("Unit=" + name));

        Assert.Equal((unit, (decimal)multiplier), (options.Unit, options.Multiplier));
    }

    [Fact]
    public void UnitIsSavedOnlyWhereItDiffersFromTheOptionsDefault()
    {
        var responseTime = new ResponseTimeOptions(new DictionaryOptions());
        var plain = new ScannerOptions(new DictionaryOptions()) { Unit = MeasurementUnit.MSec };
        var (savedResponseTime, savedPlain) = (new DictionaryOptions(), new DictionaryOptions());

        responseTime.Save(savedResponseTime);
        plain.Save(savedPlain);

        Assert.Equal(MeasurementUnit.MSec, responseTime.Unit);
        // ResponseTimeOptions already default to MSec, so their Save leaves Unit out. Plain
        // ScannerOptions set to MSec must write it.
        Assert.False(savedResponseTime.ContainsKey("Unit"));
        Assert.Equal("MSec", savedPlain["Unit"]);
    }
}
