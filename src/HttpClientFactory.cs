/*
 * Builds HttpClient instances on SocketsHttpHandler with common defaults: optional credentials, an
 * optional proxy, a 30-second connect timeout, a 15-second pooled idle timeout and a User-Agent
 * carrying the assembly file version. CreateClient wraps the handler and passes true, so disposing
 * the client also disposes the handler. CreateUnsafe starts from the same handler, replaces its
 * TLS certificate callbacks and can attach a cookie container.
 */
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.WebSockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace Sysavik.NetViewer.Plugins.API;

//==============================================================================
// Фабрика для создания экземпляров HttpClient
// для поддержки аутентификации NTLM
//==============================================================================
public static class HttpClientFactory
{
    /// <summary>
    /// GetUserAgent takes element [0] of the attribute array, so the executing assembly must carry
    /// an AssemblyFileVersionAttribute.
    /// </summary>
    private static readonly string UserAgent = GetUserAgent();

    public static HttpClient CreateUnsafe(ICredentials credentials, CookieContainer? cookieContainer = null)
    {
        var handler = CreateUnsafeHandler(credentials);
        if (cookieContainer != null)
            handler.CookieContainer = cookieContainer;
        return CreateClient(handler);
    }

    public static HttpClient Create(ICredentials credentials, WebProxy? proxy = null)
    {
        var handler = CreateHandler(credentials, proxy);
        return CreateClient(handler);
    }

    public static HttpClient Create(WebProxy? proxy = null)
    {
        var handler = CreateHandler(null, proxy);
        return CreateClient(handler);
    }

    private static SocketsHttpHandler CreateUnsafeHandler(ICredentials credentials)
    {
        var handler = CreateHandler(credentials, null);

        handler.SslOptions.LocalCertificateSelectionCallback =
        (object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate? remoteCertificate, string[] acceptableIssuers) =>
            null;

        handler.SslOptions.RemoteCertificateValidationCallback =
            (object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors errors) =>
                true;

        return handler;
    }

    private static SocketsHttpHandler CreateHandler(ICredentials? credentials, WebProxy? proxy = null)
    {
        var handler = new SocketsHttpHandler();
        handler.PooledConnectionIdleTimeout = TimeSpan.FromSeconds(15);
        handler.Credentials = credentials;

        // PreAuthenticate is turned on only for a CredentialCache; other credential types keep the
        // handler default.
        if (credentials is CredentialCache)
            handler.PreAuthenticate = true;

        handler.Proxy = proxy;
        // UseProxy follows the argument, so a null proxy sends requests directly instead of
        // through a default system proxy.
        handler.UseProxy = (proxy != null);

        handler.ConnectTimeout = TimeSpan.FromSeconds(30);
        return handler;
    }

    private static HttpClient CreateClient(SocketsHttpHandler handler)
    {
        var httpClient = new HttpClient(handler, true);
        httpClient.DefaultRequestHeaders.Add("User-Agent", UserAgent);
        return httpClient;
    }

    private static string GetUserAgent()
    {
        var attribute = (AssemblyFileVersionAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0];
        return $"SysavikNetViewer/{attribute.Version}";
    }
}
