/*
 * Values are explicit ints; default(ResultState) is Inactive, since Unknown is -1.
 */
namespace Sysavik.NetViewer.Plugins.API;

public enum ResultState : int
{
    Unknown     = -1,
    Inactive    = 0,
    Active      = 1,
}
