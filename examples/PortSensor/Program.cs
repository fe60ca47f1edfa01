// The monitoring program's part, in short: load a TCP port sensor's options from the arguments,
// scan one address and print the result, then the options as the sensor saves them.
// Usage: PortSensor ADDRESS [Key=Value ...], e.g. PortSensor localhost Port=8080 Timeout=2
using PortSensor;
using Sysavik.NetViewer.Plugins.API;

var plugin = new PortPlugin();
var options = plugin.LoadOptions(DictionaryOptions.Parse(args.Skip(1)));

var done = new TaskCompletionSource<ScanResult>();
var scanner = plugin.CreateScanner(args.FirstOrDefault() ?? "", Login.Empty, [], options, (_, result, _) => done.TrySetResult(result), null!);
scanner.BeginScan();
var result = await done.Task;

var value = result.State == ResultState.Active ? $"{result.LongValue} ms" : $"error {result.ErrorCode}";
Console.WriteLine($"{plugin}: {result.State}, {value} ({result.Details})");

var saved = new DictionaryOptions();
options.Save(saved);
Console.WriteLine("Options: " + string.Join(" ", saved.Select(p => $"{p.Key}={p.Value}")));
