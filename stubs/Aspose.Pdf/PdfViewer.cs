// Stand-in for Aspose.Pdf.Facades.PdfViewer: opens the PDF with PdfPig; printing copies it, with a JSON of the
// settings it got, into the printer's folder (SMARTHUB_PRINTERS/<printer name>, as the Windows stand-in's printers).
using System.Text.Json;
using Aspose.Pdf.Printing;
using UglyToad.PdfPig;

namespace Aspose.Pdf.Facades;

public class PdfViewer : IDisposable
{
    private string? _path;

    public bool AutoResize { get; set; }

    public bool AutoRotate { get; set; }

    /// <summary>
    /// This stub never reads it. In Aspose.PDF, true shows a print dialog while printing.
    /// </summary>
    public bool PrintPageDialog { get; set; }

    public int PageCount { get; private set; }

    public void BindPdf(string path)
    {
        using var document = PdfDocument.Open(path);
        PageCount = document.NumberOfPages;
        _path = path;
    }

    public void PrintDocumentWithSettings(PageSettings pageSettings, PrinterSettings printerSettings)
    {
        if (_path is null)
            throw new InvalidOperationException("No PDF is bound");

        var root = Environment.GetEnvironmentVariable("SMARTHUB_PRINTERS") is { Length: > 0 } configured
            ? configured
            : Path.Combine(Path.GetTempPath(), "SmartHubPrinters");
        var printerFolder = Path.Combine(root, printerSettings.PrinterName);
        if (!Directory.Exists(printerFolder))
            throw new InvalidOperationException($"Printer '{printerSettings.PrinterName}' not found");

        var name = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}";
        File.Copy(_path, Path.Combine(printerFolder, name + ".pdf"));
        File.WriteAllText(Path.Combine(printerFolder, name + ".json"), JsonSerializer.Serialize(new
        {
            printerSettings.PrinterName,
            printerSettings.Copies,
            printerSettings.FromPage,
            printerSettings.ToPage,
            PrintRange = printerSettings.PrintRange.ToString(),
            Duplex = printerSettings.Duplex.ToString(),
            pageSettings.PaperSize,
            pageSettings.Margins,
            pageSettings.Landscape,
            PaperSource = pageSettings.PaperSource?.SourceName,
            AutoResize,
            AutoRotate,
        }));
    }

    public void Close() => _path = null;

    public void Dispose() => Close();
}
