/*
 * Delegate that receives a scanner, its ScanResult and a nullable caller-supplied object.
 */
namespace Sysavik.NetViewer.Plugins.API;

public delegate void ScanCompletedCallback(Scanner scanner, ScanResult result, object? userObject);
