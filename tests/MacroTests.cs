/*
 * Checks %NAME% macro expansion in three places: the general processor, the scanner's address,
 * login and attribute macros, and the SecureString helpers that password macros read through.
 */
namespace Sysavik.NetViewer.Plugins.API.Tests;

public class MacroTests
{
    [Fact]
    public void UnknownMacrosAreKeptAndEmptyOnesErased()
    {
        // The callback appends the replacement and returns whether it knew the field. In "50%
        // off", a lone percent sign passes through unchanged.
        var text = MacroProcessor.ReplaceMacros("%KNOWN%/%UNKNOWN%/%EMPTY%/50% off", (field, sb) =>
        {
            if (field == "KNOWN")
                sb.Append("k");
            return field != "UNKNOWN";
        });

        Assert.Equal("k/%UNKNOWN%//50% off", text);
    }

    [Fact]
    public void ScannerMacrosComeFromAddressLoginAndAttributes()
    {
        var login = new Login(1, "router", "admin", SecureStringUtils.FromString("s3cret"));
        var attributes = new Dictionary<string, string> { ["ROOM"] = "42" };

        var text = ScannerUtils.ReplaceMacros("%ADDRESS%|%HOST%|%IP%|%IPV4%|%IPv6%|%LOGIN_USER%|%LOGIN_PASSWORD%|%ROOM%|%OTHER%", "127.0.0.1:8080", login, attributes);

        // An IPv4 address leaves the IPv6 macro empty, and a name that no source knows stays
        // literal.
        Assert.Equal("127.0.0.1:8080|127.0.0.1|127.0.0.1|127.0.0.1||admin|s3cret|42|%OTHER%", text);
        Assert.Equal(@"srv\admin", new Login(2, "share", @"%HOST%\admin").GetFinalUser("srv:445"));
    }

    [Fact]
    public void SecureStringsRoundTrip()
    {
        Assert.Equal("pa ss", SecureStringUtils.ToString(SecureStringUtils.FromString("pa ss")));
        // Empty text gives null, not an empty SecureString.
        Assert.Null(SecureStringUtils.FromString(""));
        Assert.Equal("", SecureStringUtils.ToString(null!));
    }
}
