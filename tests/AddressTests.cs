/*
 * Checks how scanners split an address into host and port and then resolve the host. Each check
 * runs a ResolvingScanner through TestHost, which reports the resolved addresses and the port. The
 * tests also expect resolved names to stay in DnsCache afterwards and IP literals to be stored
 * without a lookup. Each unresolvable form of address must fail with its own ErrorCode.
 */
namespace Sysavik.NetViewer.Plugins.API.Tests;

public class AddressTests
{
    static ScanResult Resolve(string address) =>
        TestHost.Scan(callback => new ResolvingScanner(address, new SocketOptions(new DictionaryOptions()), callback));

    [Fact]
    public void HostNameIsResolvedAndCached()
    {
        var result = Resolve("localhost:8080");

        // The port written in the address wins over the options, and the host name comes back in
        // Details.
        Assert.Equal(("127.0.0.1 port 8080", "localhost"), (result.StringValue, result.Details));
        Assert.Contains(System.Net.IPAddress.Loopback, DnsCache.FindIPV4Addresses("localhost")!);
    }

    [Fact]
    public void IPLiteralIsNotLookedUpAndOptionsPortApplies()
    {
        // With no port in the address, the port falls back to 139, which is what SocketOptions
        // hold when loaded from an empty store.
        Assert.Equal("::1 port 139", Resolve("[::1]").StringValue);
        Assert.Null(DnsCache.FindIPAddresses("never.resolved.test"));
        Assert.Equal("127.0.0.1", DnsCache.FindIPAddresses("127.0.0.1")![0].ToString());
    }

    [Theory]
    [InlineData("", ErrorCode.EmptyAddress)]
    [InlineData("http://", ErrorCode.EmptyHost)]
    [InlineData("bad..name", ErrorCode.DnsError)]
    public void AddressWithoutAResolvableHostGivesItsCode(string address, ErrorCode code)
    {
        var result = Resolve(address);

        Assert.Equal((ResultState.Inactive, (int)code), (result.State, result.ErrorCode));
    }

    [Fact]
    public void DnsCacheLooksUpAndKeepsTheAddresses()
    {
        var addresses = DnsCache.GetHostAddresses("localhost");

        Assert.Contains(System.Net.IPAddress.Loopback, addresses!);
        Assert.Equal(addresses, DnsCache.FindIPAddresses("localhost"));
    }

    [Theory]
    [InlineData("http://web:8080/path", "web", 8080)]
    [InlineData(@"\\files\share", "files", 139)]
    [InlineData("\"db:5432\"", "db", 5432)]
    [InlineData("[fe80::1]:8080", "fe80::1", 8080)]
    [InlineData("fe80::1", "fe80::1", 139)]
    [InlineData("web", "web", 139)]
    public void HostAndPortAreReadFromTheAddress(string address, string host, int port)
    {
        // Every case uses 139 as the fallback port. A scheme, a UNC prefix, quotes and brackets
        // are stripped, and an unbracketed IPv6 literal keeps all its colons as the host.
        Assert.Equal((host, port), (ScannerUtils.GetHostFromAddress(address), ScannerUtils.GetPortFromAddressDef(address, 139)));
    }
}
