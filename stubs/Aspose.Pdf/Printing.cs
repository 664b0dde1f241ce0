// Stand-in for Aspose.Pdf.Printing: the settings PrintService sets, handed to PdfViewer.PrintDocumentWithSettings,
// and the paper source taken from the printer's (System.Drawing.Printing).
namespace Aspose.Pdf.Printing;

public class PrinterSettings
{
    public string PrinterName { get; set; } = string.Empty;

    public bool PrintToFile { get; set; }

    public int FromPage { get; set; }

    public int ToPage { get; set; }

    public PrintRange PrintRange { get; set; }

    public short Copies { get; set; } = 1;

    public PageSettings DefaultPageSettings { get; } = new();

    public Duplex Duplex { get; set; } = Duplex.Default;
}

public class PageSettings
{
    public PaperSize? PaperSize { get; set; }

    public Margins? Margins { get; set; }

    public bool Landscape { get; set; }

    public PaperSource? PaperSource { get; set; }
}

/// <summary>A paper tray, by the name the printer gives it.</summary>
public class PaperSource
{
    public string SourceName { get; set; } = string.Empty;
}

public static class PaperSourceExtensions
{
    public static PaperSource ToAsposePaperSource(this System.Drawing.Printing.PaperSource paperSource) =>
        new() { SourceName = paperSource.SourceName };
}

public record PaperSize(string PaperName, int Width, int Height);

public record Margins(int Left, int Right, int Top, int Bottom);

public enum Duplex
{
    Default = -1,
    Simplex = 1,
    Vertical = 2,
    Horizontal = 3,
}

public enum PrintRange
{
    AllPages = 0,
    SomePages = 2,
}
