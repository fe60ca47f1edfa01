/*
 * Base for scanners that must turn their host into IP addresses before probing. BeginScan rejects
 * an empty Address or Host and passes a literal IP straight to OnAddressResolved. For any other
 * host it starts an asynchronous lookup through DnsCache. Completion, synchronous or via callback,
 * goes through OnDnsCompleted, which ends the lookup, refreshes the cache and hands the addresses
 * to the subclass. Lookup failures go to OnError, with socket errors mapped by GetSocketErrorCode
 * and anything else reported as DnsError.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.API;

public abstract class DnsScanner : Scanner
{
    protected DnsScanner(string address, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        : base(address, options, callback, userObject) {}

    protected DnsScanner(string address, Login login, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        : base(address, login, options, callback, userObject) {}

    protected DnsScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        : base(address, login, attributes, options, callback, userObject) {}

    public override void BeginScan()
    {
        if (string.IsNullOrEmpty(Address))
        {
            OnError((int)ErrorCode.EmptyAddress, "");
            return;
        }

        if (string.IsNullOrEmpty(Host))
        {
            OnError((int)ErrorCode.EmptyHost, "");
            return;
        }

        // 1.1.1.1
        // ::1
        if (IPAddress.TryParse(Host, out var addr))
            OnAddressResolved([addr]);
        else
        {
            try
            {
                var res = DnsCache.BeginGetHostAddresses(Host, GetHostAddressesCallback, null);
                // A synchronous completion is finished here and the callback skips it, so
                // OnDnsCompleted runs once per lookup.
                if (res.CompletedSynchronously)
                    OnDnsCompleted(res);
            }
            catch (SocketException se)
            {
                var error = GetSocketErrorCode(se.SocketErrorCode);
                OnError(error, se);
            }
            catch (Exception e)
            {
                OnError((int)ErrorCode.DnsError, e);
            }
        }
    }

    private void GetHostAddressesCallback(IAsyncResult res)
    {
        try
        {
            if (!res.CompletedSynchronously)
                OnDnsCompleted(res);
        }
        catch (SocketException se)
        {
            var error = GetSocketErrorCode(se.SocketErrorCode);
            OnError(error, se);
        }
        catch (Exception e)
        {
            OnError((int)ErrorCode.DnsError, e);
        }
        finally
        {
            ScannerUtils.Dispose(res);
        }
    }

    private void OnDnsCompleted(IAsyncResult res)
    {
        try
        {
            var ipAddresses = DnsCache.EndGetHostAddresses(Host, res);
            OnAddressResolved(ipAddresses);
        }
        finally
        {
            ScannerUtils.Dispose(res);
        }
    }

    /// <summary>
    /// Receives the resolved addresses, possibly on the thread that ran the DNS callback rather
    /// than the one that called BeginScan.
    /// </summary>
    protected abstract void OnAddressResolved(IPAddress[] ipAddresses);
}
