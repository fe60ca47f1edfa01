/*
 * Stores named settings through one typed setter per value kind, matching the loader's types, with
 * passwords passed as SecureString.
 */
using System.Security;

namespace Sysavik.NetViewer.Plugins.API;

public interface IOptionsWriter
{
    void SetInt(string name, int value);
    void SetLong(string name, long value);
    void SetDecimal(string name, decimal value);
    void SetBool(string name, bool value);
    void SetString(string name, string value);

    void SetPassword(string name, SecureString value);
}
