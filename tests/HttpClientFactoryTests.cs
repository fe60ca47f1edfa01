/*
 * Exercises the HTTP clients the library builds against a one-shot loopback server, checking the
 * request head the server receives and not only the response. ServeOnce starts listening before it
 * returns, so the port it hands back is already bound when the test connects. The head task
 * completes only after the server has answered and stopped listening. The tests cover the
 * User-Agent header and routing through a proxy built from ProxyOptions. They also cover
 * certificate checking: a default client refuses a self-signed certificate, while the client from
 * CreateUnsafe accepts it.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Sysavik.NetViewer.Plugins.API.Tests;

public class HttpClientFactoryTests
{
    /// <summary>
    /// Listens on 127.0.0.1, over TLS when a certificate is given, answers one request with 200
    /// and hands back its head, or "" when the client gave up on the handshake.
    /// </summary>
    static (int Port, Task<string> Request) ServeOnce(X509Certificate2? certificate = null)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint once the
        // listener has started.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        async Task<string> Serve()
        {
            try
            {
                // The 10-second limit keeps a test whose client never connects from hanging. The
                // timeout exception is not caught, so it faults the awaited task and fails the
                // test.
                using var client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
                Stream stream = client.GetStream();
                if (certificate != null)
                {
                    var ssl = new SslStream(stream);
                    await ssl.AuthenticateAsServerAsync(certificate);
                    stream = ssl;
                }
                var head = new StringBuilder();
                var buffer = new byte[4096];
                // The iterator appends each chunk right after its read, so the condition always
                // sees the newest data. The initial n of 1 only lets the loop start, and a read of
                // 0 appends nothing and ends the loop.
                for (int n = 1; n > 0 && !head.ToString().Contains("\r\n\r\n"); head.Append(Encoding.ASCII.GetString(buffer, 0, n)))
                    n = await stream.ReadAsync(buffer).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"));
                return head.ToString();
            }
            catch (IOException)
            {
                return "";
            }
            finally
            {
                // Stopping here frees the port whether the request was served, the handshake
                // failed or a wait timed out.
                listener.Stop();
            }
        }
        return (((IPEndPoint)listener.LocalEndpoint).Port, Serve());
    }

    [Fact]
    public async Task RequestsCarryTheLibraryFileVersion()
    {
        var (port, request) = ServeOnce();
        var version = typeof(Scanner).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()!.Version;

        using var client = HttpClientFactory.Create();
        Assert.Equal("ok", await client.GetStringAsync($"http://127.0.0.1:{port}/"));

        // The expected version is read from the library assembly's file-version attribute, so the
        // test follows whatever version it is built with.
        Assert.Contains($"User-Agent: SysavikNetViewer/{version}\r\n", await request);
    }

    [Fact]
    public async Task RequestsGoThroughTheProxyFromTheOptions()
    {
        var (port, request) = ServeOnce();
        var proxy = new ProxyOptions("127.0.0.1", port, "", null).CreateWebProxy();

        using var client = HttpClientFactory.Create(new NetworkCredential("user", "pass"), proxy);
        await client.GetStringAsync("http://sensor.invalid/status");

        // Through a proxy, the request line carries the absolute URI. The .invalid host never
        // needs resolving, because the connection goes to the listener acting as the proxy.
        Assert.StartsWith("GET http://sensor.invalid/status HTTP/1.1", await request);
        // An empty proxy host gives no proxy, whatever the port.
        Assert.Null(new ProxyOptions("", 8080, "", null).CreateWebProxy());
        Assert.Null(ProxyOptions.Empty.CreateWebProxy());
    }

    [Fact]
    public async Task OnlyTheUnsafeClientAcceptsASelfSignedCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // A validity period from a day ago to a day ahead keeps the certificate current, so expiry
        // plays no part in the rejection.
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));

        var (safePort, safeRequest) = ServeOnce(certificate);
        using var safe = HttpClientFactory.Create();
        await Assert.ThrowsAsync<HttpRequestException>(() => safe.GetStringAsync($"https://127.0.0.1:{safePort}/"));
        Assert.Equal("", await safeRequest);

        var (port, served) = ServeOnce(certificate);
        using var client = HttpClientFactory.CreateUnsafe(CredentialCache.DefaultCredentials, new CookieContainer());
        Assert.Equal("ok", await client.GetStringAsync($"https://127.0.0.1:{port}/"));
        Assert.StartsWith("GET / HTTP/1.1", await served);
    }
}
