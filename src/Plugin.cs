/*
 * Base class for scanner plugins: subclasses supply a fixed Name, option loading, editors and a
 * factory for Scanner instances, while display text comes from a Translation assigned from
 * outside.
 */
using System.Collections.Generic;

namespace Sysavik.NetViewer.Plugins.API;

public abstract class Plugin
{
    private volatile Translation translation;   // Можно обращаться из любого потока

    public abstract string Name { get; }        // Статическое свойство (не перевод!)

    #region Переводимые свойства
    public Translation Translation { get => translation; set => translation = value; }

    /// <summary>
    /// Both translated properties read the field directly, so Translation must be assigned first. A
    /// missing Description key falls back to Name, and a missing Comment key falls back to an empty
    /// string.
    /// </summary>
    public string Description => translation.TryGetValue("Description", out var d) ? d : this.Name;

    public string Comment => translation.TryGetValue("Comment", out var c) ? c : "";
    #endregion

    public override string ToString() => this.Name;               // На всякий случай

    public abstract ScannerOptions LoadOptions(IOptionsLoader loader);

    public virtual string GetSucceedKey(ScannerOptions options) => "Succeed";

    public virtual bool IsLoginRequired => false;

    public abstract IEnumerable<IPluginEditor> GetEditors();

    public abstract Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject);

}
