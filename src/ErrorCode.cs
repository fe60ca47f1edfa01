namespace Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Codes that DnsScanner reports; the ones without a fixed Scanner code take the reserved range.
/// </summary>
public enum ErrorCode : int
{
    EmptyAddress    = Scanner.EmptyAddressError,
    EmptyHost       = Scanner.ReservedCodeRange,
    DnsError        = Scanner.ReservedCodeRange + 1,
}
