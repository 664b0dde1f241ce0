// Stand-in for Windows printers (non-Windows builds only): a printer is a sub-folder of the folder
// named by SMARTHUB_PRINTERS (default: SmartHubPrinters under the temp folder); its trays are its sub-folders.
namespace SmartHub.WindowsStandIn;

public static class PrinterFolders
{
    public static string Root =>
        Environment.GetEnvironmentVariable("SMARTHUB_PRINTERS") is { Length: > 0 } root
            ? root
            : Path.Combine(Path.GetTempPath(), "SmartHubPrinters");

    public static IEnumerable<string> Names() =>
        Directory.Exists(Root) ? Directory.GetDirectories(Root).Select(Path.GetFileName).OfType<string>().Order() : [];

    public static string PathOf(string printerName) => Path.Combine(Root, printerName);

    public static bool Exists(string? printerName) =>
        !string.IsNullOrEmpty(printerName) && printerName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && Directory.Exists(PathOf(printerName));
}
