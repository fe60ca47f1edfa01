/*
 * Declares typed getters that look settings up by name, each taking a second argument of its own
 * type; passwords take only a name and return a SecureString.
 */
using System.Security;

namespace Sysavik.NetViewer.Plugins.API;

public interface IOptionsLoader
{
    int         GetIntDef(string name, int def);
    long        GetLongDef(string name, long def);
    decimal     GetDecimalDef(string name, decimal def);
    bool        GetBoolDef(string name, bool def);
    string      GetStringDef(string name, string def);
    SecureString GetPassword(string name);
}
