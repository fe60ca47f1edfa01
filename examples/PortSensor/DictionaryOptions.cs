/*
 * Keeps plug-in options as invariant-culture text keyed by name, acting both as the loader that
 * options objects read from and the writer they save into. Every typed getter and setter goes
 * through one generic conversion pair, so a value written by a setter reads back through the
 * matching getter. Parse builds a store from Key=Value text such as command-line arguments.
 */
using System.Globalization;
using System.Security;
using Sysavik.NetViewer.Plugins.API;

namespace PortSensor;

/// <summary>
/// The program's options store, over a dictionary of option names and their text.
/// </summary>
public class DictionaryOptions : Dictionary<string, string>, IOptionsLoader, IOptionsWriter
{
    /// <summary>
    /// A missing name yields the default. A present one is converted with Convert.ChangeType under
    /// the invariant culture, so "2.5" reads as decimal 2.5 whatever the machine's locale. Text
    /// that cannot convert throws instead of falling back to the default.
    /// </summary>
    T Get<T>(string name, T def) => TryGetValue(name, out var s) ? (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture) : def;
    void Set(string name, object value) => this[name] = Convert.ToString(value, CultureInfo.InvariantCulture)!;

    public int GetIntDef(string name, int def) => Get(name, def);
    public long GetLongDef(string name, long def) => Get(name, def);
    public decimal GetDecimalDef(string name, decimal def) => Get(name, def);
    public bool GetBoolDef(string name, bool def) => Get(name, def);
    public string GetStringDef(string name, string def) => Get(name, def);
    public SecureString GetPassword(string name) => SecureStringUtils.FromString(Get(name, ""));

    public void SetInt(string name, int value) => Set(name, value);
    public void SetLong(string name, long value) => Set(name, value);
    public void SetDecimal(string name, decimal value) => Set(name, value);
    public void SetBool(string name, bool value) => Set(name, value);
    public void SetString(string name, string value) => Set(name, value);
    public void SetPassword(string name, SecureString value) => Set(name, SecureStringUtils.ToString(value));

    /// <summary>
    /// A store of "Key=Value" pairs; the value is everything after the first '='.
    /// </summary>
    public static DictionaryOptions Parse(params IEnumerable<string> pairs)
    {
        var options = new DictionaryOptions();
        // Splitting with a count of 2 keeps any later '=' in the value, so "Values=1=up" gives key
        // "Values" and value "1=up". A pair with no '=' stores an empty value, and a repeated key
        // keeps its last value.
        foreach (var pair in pairs.Select(p => p.Split('=', 2)))
            options[pair[0]] = pair.Length > 1 ? pair[1] : "";
        return options;
    }
}
