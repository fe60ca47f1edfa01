/*
 * Six operations with implicit values 0 to 5, First through Average.
 */
namespace Sysavik.NetViewer.Plugins.API;

public enum ScannerOperation
{
    First

,   Last

,   Minimum

,   Maximum

,   Summary

,   Average
}
