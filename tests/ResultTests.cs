/*
 * Checks what goes into a ScanResult: the login password is masked in details, and stored text is
 * limited in length. The tests also check how socket, ping and web statuses map onto error codes
 * next to the fixed Scanner codes.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.API.Tests;

public class ResultTests
{
    [Fact]
    public void PasswordIsMaskedInSucceededAndErrorDetails()
    {
        var login = new Login(1, "router", "admin", SecureStringUtils.FromString("s3cret"));
        var options = new ScannerOptions(DictionaryOptions.Parse("ValuePrefix=:"));
        var plugin = new ReplyPlugin();

        // ValuePrefix ":" makes the value the number after the colon, 42. The details still show
        // the whole reply, with the password masked.
        var succeeded = plugin.Scan("s3cret: 42", options, login: login);
        var failed = plugin.Scan(new Exception("login s3cret refused", new IOException("reset")), options, login: login);

        Assert.Equal((42L, "reply ********: 42"), (succeeded.LongValue, succeeded.Details));
        // An exception's message is masked too, and its inner exception is appended as a Cause
        // line.
        Assert.Equal((Scanner.UnknownSensorError, "login ******** refused\n Cause: reset"), (failed.ErrorCode, failed.Details));
    }

    [Fact]
    public void ScanResultKeepsValueAndCodeApart()
    {
        var text = ScanResult.Succeeded(new string('x', 300), null!);
        var error = ScanResult.Error(Scanner.InvalidAddressError, null!);

        // A 300-character value is cut to 255 characters ending in "...", and a null details
        // argument becomes empty text.
        Assert.Equal((255, "...", "", 0), (text.StringValue.Length, text.StringValue[^3..], text.Details, text.ErrorCode));
        Assert.Equal((ResultState.Inactive, 0L, Scanner.InvalidAddressError, ""), (error.State, error.LongValue, error.ErrorCode, error.Details));
        Assert.Equal(ResultState.Unknown, ScanResult.Unknown.State);
    }

    [Fact]
    public void StatusCodesMapApartFromTheFixedCodes()
    {
        Assert.Equal(Scanner.TimeoutError, Scanner.GetSocketErrorCode(SocketError.TimedOut));
        Assert.Equal(Scanner.UnknownError, Scanner.GetSocketErrorCode(SocketError.SocketError));
        // Beyond the timeout and generic cases, each socket error gets a number of its own, such
        // as 12995 for OperationAborted and 12061 for ConnectionRefused.
        Assert.Equal(12995, Scanner.GetSocketErrorCode(SocketError.OperationAborted));
        Assert.Equal(12061, Scanner.GetSocketErrorCode(SocketError.ConnectionRefused));
        Assert.Equal(Scanner.TimeoutError, Scanner.GetIPStatusErrorCode(IPStatus.TimedOut));
        Assert.Equal(Scanner.UnknownError, Scanner.GetIPStatusErrorCode(IPStatus.Unknown));
        // Ping and web statuses follow the same pattern: timeouts share TimeoutError and other
        // statuses get their own codes.
        Assert.Equal(11003, Scanner.GetIPStatusErrorCode(IPStatus.DestinationHostUnreachable));
        Assert.Equal(Scanner.TimeoutError, Scanner.GetWebExceptionStatusErrorCode(WebExceptionStatus.Timeout));
        Assert.Equal(10002, Scanner.GetWebExceptionStatusErrorCode(WebExceptionStatus.ConnectFailure));
    }
}
