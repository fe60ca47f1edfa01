/*
 * Runs a plug-in the way the host does, through ReplyPlugin: options are loaded from a store, a
 * scanner is created and its callback is awaited. A second test reads Description and Comment from
 * a translation.
 */
namespace Sysavik.NetViewer.Plugins.API.Tests;

public class PluginTests
{
    [Fact]
    public void ProgramLoadsOptionsAndRunsThePluginsScanner()
    {
        var plugin = new ReplyPlugin { Reply = "7 items" };
        var options = plugin.LoadOptions(DictionaryOptions.Parse("Port=8080"));
        object? handedBack = null;

        // The wrapper records the user object before passing the result on, which shows the
        // scanner hands back what CreateScanner received.
        var result = TestHost.Scan(callback => plugin.CreateScanner("srv", Login.Empty, [], options, (scanner, result, userObject) =>
        {
            handedBack = userObject;
            callback(scanner, result, userObject);
        }, "context"));

        Assert.Equal(8080, ((SocketOptions)options).Port);
        Assert.Empty(plugin.GetEditors());
        // The reply "7 items" yields 7, the first number in the text.
        Assert.Equal((7L, "context"), (result.LongValue, handedBack));
        Assert.Equal(("Succeed", false), (plugin.GetSucceedKey(options), plugin.IsLoginRequired));
    }

    [Fact]
    public void DescriptionAndCommentComeFromTheTranslation()
    {
        var plugin = new ReplyPlugin { Translation = [] };

        // With an empty translation, Description falls back to the plug-in's name and Comment to
        // empty text.
        Assert.Equal(("Reply", "", "Reply"), (plugin.Description, plugin.Comment, plugin.ToString()));
        plugin.Translation = new Translation { ["Description"] = "Echoes a reply", ["Comment"] = "for tests" };
        Assert.Equal(("Echoes a reply", "for tests"), (plugin.Description, plugin.Comment));
    }
}
