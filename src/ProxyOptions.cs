/*
 * Holds proxy host, port and credentials and turns them into a WebProxy. An empty Host, as in
 * Empty, means no proxy, and CreateWebProxy then returns null.
 */
using System.Net;
using System.Security;

namespace Sysavik.NetViewer.Plugins.API;

public class ProxyOptions
{
    public const int DefaultPort = 80;

    public static ProxyOptions Empty = new ();

    public readonly string Host = "";
    public readonly int Port = DefaultPort;
    public readonly string User = "";
    public readonly SecureString? Password;

    private ProxyOptions() {}

    public ProxyOptions(string host, int port, string user, SecureString? password)
    {
        this.Host = host;
        this.Port = port;
        this.User = user;
        this.Password = password;
    }

    public WebProxy? CreateWebProxy()
    {
        // Credentials are always built from User and Password, and BypassProxyOnLocal is false, so
        // local addresses go through the proxy too.
        if (!string.IsNullOrEmpty(Host))
            return new (Host, Port)
            {
                Credentials = new NetworkCredential(User, Password),
                UseDefaultCredentials = false,
                BypassProxyOnLocal = false
            };
        return null;
    }
}
