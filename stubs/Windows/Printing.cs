// Stand-in for System.Drawing.Printing on non-Windows builds: a printer is a folder (see PrinterFolders),
// its paper sources are the folder's sub-folders.
using System.Collections;
using SmartHub.WindowsStandIn;

namespace System.Drawing.Printing;

public class PrinterSettings
{
    public string PrinterName { get; set; } = string.Empty;

    public bool IsValid => PrinterFolders.Exists(PrinterName);

    public PaperSourceCollection PaperSources =>
        new(IsValid
            ? Directory.GetDirectories(PrinterFolders.PathOf(PrinterName)).Order()
                .Select(tray => new PaperSource { SourceName = Path.GetFileName(tray) }).ToList()
            : []);

    public class PaperSourceCollection(List<PaperSource> sources) : IEnumerable
    {
        public IEnumerator GetEnumerator() => sources.GetEnumerator();
    }
}

public class PaperSource
{
    public string SourceName { get; set; } = string.Empty;
}

public enum Duplex
{
    Default = -1,
    Simplex = 1,
    Vertical = 2,
    Horizontal = 3,
}
