/*
 * Resolves host names through System.Net.Dns and keeps the last result for each name in a static
 * thread-safe dictionary. A successful lookup, synchronous or asynchronous, overwrites the entry,
 * and a failed one removes it. FindIPAddresses never queries DNS: it answers literal IP strings
 * directly and otherwise returns only what an earlier successful lookup stored for that exact name
 * string.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.API;

//========================================================================================
// Кэширует DNS имена во избежании переполнения пула потоков
// при большом количестве одновременно обращений к DNS
//========================================================================================
public static class DnsCache
{
    private static readonly IdnMapping idn = new();
    /// <summary>
    /// Keys use the default ordinal, case-sensitive comparison on the name as callers passed it, so
    /// differently cased names are separate entries.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IPAddress[]> host2addresses = new();

    #region GetHostAddresses
    //-------------------------------------------------------------
    // https://docs.microsoft.com/ru-ru/dotnet/framework/network-programming/using-internationalized-domain-names
    //-------------------------------------------------------------
    public static IPAddress[]? GetHostAddresses(string address)
    {
        try
        {
            var ipAddresses = Dns.GetHostAddresses(address);
            Register(address, ipAddresses);
            return ipAddresses;
        }
        catch (Exception)
        {
            Unregister(address);
            throw;
        }
    }
    #endregion

    #region BeginGetHostAddresses/EndGetHostAddresses
    /// <summary>
    /// https://docs.microsoft.com/en-us/dotnet/framework/network-programming/using-internationalized-domain-names
    /// </summary>
    public static IAsyncResult BeginGetHostAddresses(string address, AsyncCallback? callback, object? userObj)
    {
        try
        {
            // Only the query uses the ASCII (punycode) form of the name; the cache entry is still
            // keyed by the original string.
            return Dns.BeginGetHostAddresses(idn.GetAscii(address), callback, userObj);
        }
        catch (Exception)
        {
            Unregister(address);
            throw;
        }
    }

    public static IPAddress[] EndGetHostAddresses(string address, IAsyncResult res)
    {
        try
        {
            var ipAddresses = Dns.EndGetHostAddresses(res);
            Register(address, ipAddresses);
            return ipAddresses;
        }
        catch (Exception)
        {
            Unregister(address);
            throw;
        }
        finally
        {
            ScannerUtils.Dispose(res);
        }
    }
    #endregion

    private static void Register(string address, IPAddress[] addresses) => host2addresses[address] = addresses;

    private static void Unregister(string address) => host2addresses.TryRemove(address, out _);

    /// <summary>
    /// The dot or colon pre-check keeps strings such as a bare number, which IPAddress.TryParse
    /// would accept, on the cache lookup path.
    /// </summary>
    public static IPAddress[]? FindIPAddresses(string address)
    {
        // Check if this is actually IP address
        if ((address.IndexOf('.', 0) > 0 || address.IndexOf(':', 0) >= 0) && IPAddress.TryParse(address, out var ip))
            return new[] { ip };

        if (host2addresses.TryGetValue(address, out var res))
            return res;
        return null;
    }

    public static IPAddress[]? FindIPV4Addresses(string address) =>
        FindIPAddresses(address, AddressFamily.InterNetwork);

    public static IPAddress[]? FindIPV6Addresses(string address) =>
        FindIPAddresses(address, AddressFamily.InterNetworkV6);

    public static IPAddress[]? FindIPAddresses(string address, AddressFamily addressFamily)
    {
        if (FindIPAddresses(address) is {} addresses)
        {
            var list = new List<IPAddress>(addresses.Length);
            foreach (var a in addresses)
                if (a.AddressFamily == addressFamily)
                    list.Add(a);

            if (list.Count > 0)
                return [.. list];
        }

        return null;
    }
}
