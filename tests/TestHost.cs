using System.Net;

namespace Sysavik.NetViewer.Plugins.API.Tests;

/// <summary>
/// Options of a sensor that folds its samples with a fixed operation.
/// </summary>
class SampleOptions(IOptionsLoader loader, ScannerOperation operation) : ScannerOptions(loader)
{
    protected override ScannerOperation DefaultOperation => operation;
}

/// <summary>
/// A plug-in whose scanner reports the reply it is given: text, a list of samples or an exception.
/// </summary>
class ReplyPlugin : Plugin
{
    public object Reply = "";

    public override string Name => "Reply";

    public override ScannerOptions LoadOptions(IOptionsLoader loader) => new SocketOptions(loader);

    public override IEnumerable<IPluginEditor> GetEditors() => [];

    public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject) =>
        new ReplyScanner(Reply, address, login, attributes, options, callback, userObject);

    public ScanResult Scan(object reply, ScannerOptions? options = null, string address = "srv", Login? login = null, Dictionary<string, string>? attributes = null)
    {
        Reply = reply;
        var loaded = options ?? LoadOptions(new DictionaryOptions());
        return TestHost.Scan(callback => CreateScanner(address, login ?? Login.Empty, attributes!, loaded, callback, null!));
    }
}

class ReplyScanner(object reply, string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
    : Scanner(address, login, attributes, options, callback, userObject)
{
    public override void BeginScan()
    {
        if (reply is string content)
            OnCompleted(content, "reply " + content);
        else if (reply is List<object> samples)
            OnCompleted(samples, "samples");
        else
            OnError(UnknownSensorError, (Exception)reply);
    }
}

/// <summary>
/// Resolves its address through DnsScanner and reports the addresses and port it would connect to.
/// </summary>
class ResolvingScanner(string address, SocketOptions options, ScanCompletedCallback callback)
    : SocketScanner(address, options, callback, null!)
{
    protected override void OnAddressResolved(IPAddress[] ipAddresses) =>
        OnSucceeded($"{string.Join<IPAddress>(",", ipAddresses)} port {Port}", Host);
}

static class TestHost
{
    /// <summary>
    /// Starts the scanner that create makes and waits, 10 s at the most, for its callback.
    /// </summary>
    public static ScanResult Scan(Func<ScanCompletedCallback, Scanner> create)
    {
        var done = new TaskCompletionSource<ScanResult>();
        create((_, result, _) => done.TrySetResult(result)).BeginScan();
        Assert.True(done.Task.Wait(TimeSpan.FromSeconds(10)), "the scanner never called back");
        return done.Task.Result;
    }
}
