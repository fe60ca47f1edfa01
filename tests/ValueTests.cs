/*
 * Checks how a scanner turns a reply into its value. Text is searched after a prefix or through a
 * regular expression, and numbers are scaled by the multiplier. Lists of samples are folded by the
 * options' operation, and each kind of failure gives its own error code. Options builds
 * ScannerOptions from ';'-separated Key=Value pairs, and RemoveEmptyEntries makes a blank string
 * mean no pairs at all.
 */
namespace Sysavik.NetViewer.Plugins.API.Tests;

public class ValueTests
{
    static ScannerOptions Options(string pairs) => new(DictionaryOptions.Parse(pairs.Split(';', StringSplitOptions.RemoveEmptyEntries)));

    [Fact]
    public void ValueAfterThePrefixWithMacrosIsScaled()
    {
        // The prefix's %HOST% expands to "web" from the address, so the text after "web load:"
        // gives 12.5, and multiplier 2 makes 25.
        var result = new ReplyPlugin().Scan("web load: 12.5 %", Options("ValuePrefix=%HOST% load:;Multiplier=2"), "web:8080");

        Assert.Equal((ResultState.Active, 25L), (result.State, result.LongValue));
    }

    [Theory]
    [InlineData("used 3/4", @"Regex=(\d+)/(\d+)", "4")]
    [InlineData("state=up", @"Regex=state=(\w+)", "up")]
    [InlineData("took 1'234,5 ms", "Multiplier=2", "2469")]
    public void ValueIsTheLastRegexGroupOrTheFirstNumber(string content, string pairs, string expected)
    {
        var result = new ReplyPlugin().Scan(content, Options(pairs));

        Assert.Equal(ResultState.Active, result.State);
        // A regex result is text, so the check falls back to LongValue only when StringValue is
        // null. "3/4" gives the last group, "4", and "1'234,5" reads as 1234.5, which doubles to
        // 2469.
        Assert.Equal(expected, result.StringValue ?? result.LongValue.ToString());
    }

    [Theory]
    [InlineData("load: 5", "ValuePrefix=cpu:", Scanner.TextPrefixNotFoundError)]
    [InlineData("load:", "ValuePrefix=load:", Scanner.ValueNotFoundError)]
    [InlineData("no data", "", Scanner.ValueNotFoundError)]
    [InlineData("5", @"Regex=x(\d+)", Scanner.ValueNotFoundError)]
    [InlineData("5", "InactiveByValue=true;InactiveMinValue=10;InactiveMaxValue=0", Scanner.ValueOutOfRangeError)]
    public void TextWithoutAUsableValueGivesItsErrorCode(string content, string pairs, int code)
    {
        var result = new ReplyPlugin().Scan(content, Options(pairs));

        // Details keep the reply text on every failure.
        Assert.Equal((ResultState.Inactive, code, "reply " + content), (result.State, result.ErrorCode, result.Details));
    }

    [Fact]
    public void SamplesGiveTheFirstNumberByDefault()
    {
        var result = new ReplyPlugin().Scan(new List<object> { "n/a", 5L, 3, 9.7 }, Options(""));

        // Samples that are not numbers are skipped, so "n/a" gives way to 5.
        Assert.Equal(5, result.LongValue);
    }

    [Theory]
    [InlineData(ScannerOperation.Minimum, 3)]
    [InlineData(ScannerOperation.Maximum, 9)]
    [InlineData(ScannerOperation.Summary, 17)]
    [InlineData(ScannerOperation.Average, 6)]
    [InlineData(ScannerOperation.Last, 9)]
    public void SamplesAreFoldedByTheOptionsOperation(ScannerOperation operation, long expected)
    {
        var options = new SampleOptions(new DictionaryOptions(), operation);

        var result = new ReplyPlugin().Scan(new List<object> { 5L, "n/a", 3, 9.7 }, options);

        // With "n/a" skipped, the test expects 9.7 to count as 9 for Maximum and Last, a sum of 17
        // and an average of 6.
        Assert.Equal((ResultState.Active, expected), (result.State, result.LongValue));
    }

    [Fact]
    public void SamplesFallBackToTextAndFailWholeOnOneInactiveValue()
    {
        var plugin = new ReplyPlugin();

        // With no number among the samples, the first text sample becomes the value.
        Assert.Equal("down", plugin.Scan(new List<object> { "down", "n/a" }, Options("")).StringValue);
        Assert.Equal(Scanner.ValueNotFoundError, plugin.Scan(new List<object>(), Options("")).ErrorCode);
        var inactive = Options("InactiveByValue=true;InactiveMinValue=0;InactiveMaxValue=10");
        // One sample outside the inactive range, 50 against 0 to 10, fails the whole result even
        // though 5 lies inside it.
        Assert.Equal(Scanner.ValueOutOfRangeError, plugin.Scan(new List<object> { 50, 5 }, inactive).ErrorCode);
    }

    [Fact]
    public void DecodingTableMapsTextAndNumbers()
    {
        // Lines are trimmed and numeric keys compared by value, so " 02 = Down " answers 2. A line
        // without '=', one with no key and one with no value are all ignored.
        var decoder = ValueDecoder.Parse("1=Up\n 02 = Down \nbroken\n=nothing\nempty=\n");

        Assert.True(decoder.TryDecode(2, out var byNumber));
        Assert.True(decoder.TryDecode("1", out var byText));
        Assert.Equal(("Down", "Up"), (byNumber, byText));
        Assert.False(decoder.TryDecode("broken", out _));
        Assert.False(decoder.TryDecode("empty", out _));
        // Parsing empty text returns the shared Empty instance.
        Assert.Same(ValueDecoder.Empty, ValueDecoder.Parse(""));
        Assert.False(ValueDecoder.Empty.TryDecode(1, out _));
    }
}
