/*
 * Measures how long a TCP connect to an address's port takes, as a plug-in the host creates
 * scanners from. The plug-in loads SocketOptions, and CreateScanner expects that type back as its
 * options. Each PortScanner waits for the base SocketScanner to resolve the address, then connects
 * and reports the elapsed milliseconds, or an error code on a socket failure or timeout.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Sysavik.NetViewer.Plugins.API;

namespace PortSensor;

/// <summary>
/// A TCP port sensor: the time it takes to connect to the address's port.
/// </summary>
public class PortPlugin : Plugin
{
    public override string Name => "TCP port";

    public override ScannerOptions LoadOptions(IOptionsLoader loader) => new SocketOptions(loader);

    /// <summary>
    /// A console program has no dialog to show the WPF editors in.
    /// </summary>
    public override IEnumerable<IPluginEditor> GetEditors() => [];

    /// <summary>
    /// The cast throws if the options did not come from this plug-in's LoadOptions.
    /// </summary>
    public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject) =>
        new PortScanner(address, (SocketOptions)options, callback, userObject);
}

public class PortScanner(string address, SocketOptions options, ScanCompletedCallback callback, object userObject)
    : SocketScanner(address, options, callback, userObject)
{
    protected override async void OnAddressResolved(IPAddress[] ipAddresses)
    {
        // Only the first resolved address is tried, on the base scanner's Port.
        var endPoint = new IPEndPoint(ipAddresses[0], Port);
        using var client = new TcpClient(endPoint.AddressFamily);
        var watch = Stopwatch.StartNew();
        try
        {
            // WaitAsync turns a connect that outlasts the timeout into a TimeoutException. The
            // stopwatch starts before the attempt, so the reported time covers the whole connect.
            await client.ConnectAsync(endPoint).WaitAsync(TimeSpan.FromSeconds(Options.TimeoutSec));
        }
        catch (SocketException e)
        {
            // Socket failures are mapped to the host's error codes; for example, ResultTests
            // expect a refused connection to give 12061.
            OnError(GetSocketErrorCode(e.SocketErrorCode), e);
            return;
        }
        catch (TimeoutException)
        {
            OnError(TimeoutError, $"{endPoint} did not answer within {Options.TimeoutSec} s");
            return;
        }
        OnSucceeded(watch.ElapsedMilliseconds, $"Connected to {endPoint}");
    }
}
