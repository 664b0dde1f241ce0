using System.Management;
using System.Text.Json;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Facades;
using Aspose.Pdf.Printing;
using ErrorOr;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Serilog.Core;
using BRIRITOR.Eclipse.Shared.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Extensions;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.Server.Properties;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

/// <summary>
/// SourceIndex is the position in the printer's PaperSources list. PrintWithAspose selects the tray
/// by this position with ElementAt.
/// </summary>
public class PaperSource
{
    public int SourceIndex { get; set; }

    public string SourceName { get; set; }
}

/// <summary>
/// Mode is the integer value of System.Drawing.Printing.Duplex, and it is cast back to that enum
/// when printing.
/// </summary>
public class DuplexMode
{
    public int Mode { get; set; }
    public string DuplexType { get; set; }
}

internal class PrintService : IPrintService
{
    private readonly ILogger<PrintService> _logger;
    private readonly IMemoryCache _cache;
    private readonly IHttpClientFactory _httpClientFactory;


    public PrintService(ILogger<PrintService> logger, IMemoryCache cache, IHttpClientFactory httpClientFactory)
    {
        _logger = logger;
        _cache = cache;
        _httpClientFactory = httpClientFactory;
    }

    #region Helper Methods for Printer Enhancement

    /// <summary>
    /// Formats printer name with additional context (location)
    /// </summary>
    private string FormatPrinterName(string printerName, string location)
    {
        // Example: "Office HP" with location "Floor 2" gives "Office HP (Location: Floor 2)".
        // Without a location the name is returned unchanged.
        List<string> details = [];

        if (!string.IsNullOrEmpty(location))
            details.Add($"Location: {location}");

        if (!details.Any())
            return printerName;

        return $"{printerName} ({string.Join(", ", details)})";
    }

    /// <summary>
    /// Formats printer status with more descriptive text
    /// </summary>
    private string FormatPrinterStatus(string status)
    {
        if (!string.IsNullOrEmpty(status))
        {
            // Null, empty, and "unknown" in any casing all show as "Idle".
            if (status.Equals("unknown", StringComparison.InvariantCultureIgnoreCase)) status = "Idle";

            return status;
        }

        return "Idle";
    }

    /// <summary>
    /// Extracts the original printer name from a formatted name
    /// </summary>
    private string GetOriginalPrinterName(string formattedName)
    {
        // Reverses FormatPrinterName by cutting at the last " (Location: ". A name without that
        // suffix is returned as is.
        int parenIndex = formattedName.LastIndexOf(" (Location: ", StringComparison.Ordinal);
        if (parenIndex >= 0)
            return formattedName.Substring(0, parenIndex);

        return formattedName;
    }

    #endregion

    /// <summary>
    /// Retrieves the list of available printer details including name, status, paper source and tray options, and duplex options.
    /// </summary>
    public List<ApiClientDeviceDetail> GetPrinterDetailList()
    {
        // Uses a WMI query, so this works only on Windows.
        using var printerSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");
        using var printerManagementObjects = printerSearcher.Get();

        var printerDetails = new List<ApiClientDeviceDetail>();

        foreach (ManagementObject managementObject in printerManagementObjects)
        {
            var name = managementObject["Name"]?.ToString();
            var status = managementObject["Status"]?.ToString();
            var location = managementObject["Location"]?.ToString();

            // Format printer name with location information for better identification
            var formattedName = FormatPrinterName(name, location);
            var formattedStatus = FormatPrinterStatus(status);

            // Build a device id from the printer's port, host, share and system names
            var deviceIdParts = new List<string>();
            foreach (var propertyName in new[] { "PortName", "HostAddress", "ShareName", "SystemName" })
            {
                // Reading a property that a printer lacks throws, so each property is read
                // separately and skipped on failure.
                try
                {
                    var value = managementObject[propertyName]?.ToString();
                    if (!string.IsNullOrEmpty(value))
                        deviceIdParts.Add(value);
                }
                catch
                {
                    // Property not available for this printer
                }
            }

            // Example: port "USB001" and system "PC1" give "USB001|PC1". When none are found, the
            // printer name is used, and any id longer than 49 characters is cut to 49.
            var deviceId = deviceIdParts.Any() ? string.Join("|", deviceIdParts) : name;
            if (!string.IsNullOrEmpty(deviceId) && deviceId.Length > 49)
                deviceId = deviceId.Substring(0, 49);

            // PDF and virtual printers are still listed, only flagged as hidden. PrintDocument
            // refuses to print to them.
            var isHiddenPrinter = IsPdfPrinter(name);

            var paperSources = new System.Drawing.Printing.PrinterSettings { PrinterName = name }
                .PaperSources.Cast<System.Drawing.Printing.PaperSource>()
                .Select((source, index) => new PaperSource { SourceIndex = index, SourceName = source.SourceName })
                .ToList();

            // Every Duplex enum value is offered, whether or not this printer supports it.
            var duplexOptions = Enum.GetValues(typeof(System.Drawing.Printing.Duplex))
                .Cast<System.Drawing.Printing.Duplex>()
                .Select(duplex => new DuplexMode { Mode = (int)duplex, DuplexType = duplex.ToString() })
                .ToList();

            var settings = new
            {
                paperSourceOptions = paperSources,
                duplexOptions
            };

            var apiClientDeviceDetail = new ApiClientDeviceDetail
            {
                ClientDeviceName = formattedName, // Use formatted name with location info
                ClientDeviceSetting = JsonSerializer.Serialize(settings),
                DeviceStatus = formattedStatus,
                DeviceId = deviceId ?? string.Empty,
                IsHidden = isHiddenPrinter
            };

            printerDetails.Add(apiClientDeviceDetail);
        }

        // Remove duplicates, keeping only the first occurrence of each formatted printer name
        var uniquePrinterDetails = printerDetails
            .GroupBy(pd => pd.ClientDeviceName)
            .Select(g => g.First())
            .ToList();

        return uniquePrinterDetails;
    }

    /// <summary>
    /// Fetches and prints a document using Aspose PDF library
    /// </summary>
    public async Task<string> PrintDocument(ApiClientJob printJob, ServerConnection serverConnection,
        CancellationToken cancellationToken = default)
    {
        if (printJob is null)
            throw new ArgumentNullException(nameof(printJob));

        if (string.IsNullOrWhiteSpace(printJob.DocumentUrl))
            throw new ArgumentException("Document URL cannot be empty", nameof(printJob));

        if (string.IsNullOrWhiteSpace(printJob.ClientDeviceName))
            throw new ArgumentException("Printer name cannot be empty", nameof(printJob));

        // Get authentication token
        if (!_cache.GetAccessTokenByConnId(serverConnection.Id, out var token))
        {
            _logger.LogError(
                "PrintService.PrintDocument: Missing access token for connection {ConnectionId}",
                serverConnection.Id);
            throw new UnauthorizedAccessException("Access token not found for this connection");
        }

        // On success the downloaded temp file is returned, and the caller then owns it. On any
        // failure below, it is deleted here.
        var filePath = string.Empty;
        try
        {
            // Download the file from the server
            filePath = await DownloadFileToTempFolderAsync(printJob.DocumentUrl, token, cancellationToken);

            if (!File.Exists(filePath))
                throw new FileNotFoundException($"Downloaded file not found: {filePath}");

            // Get original printer name (remove location info if present)
            var printerName = GetOriginalPrinterName(printJob.ClientDeviceName);

            // Ensure the printer exists and is valid
            if (!PrinterExists(printerName))
                throw new InvalidOperationException($"Printer '{printerName}' not found or not accessible");

            // Check if it's a PDF printer that we should avoid printing to
            if (IsPdfPrinter(printerName))
                throw new InvalidOperationException($"Cannot print to PDF/virtual printer '{printerName}'!");

            // Print using Aspose.PDF
            await PrintWithAspose(filePath, printerName, 1, printJob.PaperSourceIndex, printJob.Duplex,
                printJob.IsAutoSizePdf, printJob.PaperWidth, printJob.PaperHeight, printJob.PaperKindRaw,
                printJob.Orientation, cancellationToken);

            _logger.LogInformation("Document printed successfully to {PrinterName}", printerName);
            return filePath;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "PrintService.PrintDocument: Exception occurredd");
            // filePath stays empty when the download itself fails; the download method deletes its
            // own file in that case.
            if (File.Exists(filePath))
                File.Delete(filePath);
            throw;
        }
    }

    /// <summary>
    /// Checks whether a printer with the given name exists and is valid
    /// </summary>
    private bool PrinterExists(string printerName)
    {
        try
        {
            // An unknown name either throws or reports IsValid as false, and both count as
            // missing.
            var printSettings = new System.Drawing.Printing.PrinterSettings { PrinterName = printerName };
            return printSettings.IsValid;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Checks if a printer is actually a PDF or virtual printer by examining its name and port
    /// </summary>
    private bool IsPdfPrinter(string printerName)
    {
        // Check if printer name contains PDF-related keywords (case-insensitive)
        var pdfKeywords = new[]
        {
            "pdf",
            "adobe",
            "acrobat",
            "foxit",
            "cutepdf",
            "bullzip",
            "novapdf",
            "print to file",
            "xps",
            "microsoft print to pdf",
            "redirect",
            "redirected"
        };

        // The keyword test is a case-insensitive substring match, so any name containing "pdf" or
        // "xps" counts, for example "Office XPS Queue".
        var lowerPrinterName = printerName.ToLowerInvariant();

        // If printer name contains any PDF-related keyword, consider it a PDF printer
        if (pdfKeywords.Any(keyword => lowerPrinterName.Contains(keyword)))
            return true;

        // Check printer ports using WMI (Windows Management Instrumentation)
        try
        {
            // Backslashes and single quotes in the name are escaped with a backslash inside the
            // WQL string literal.
            using var searcher = new ManagementObjectSearcher(
                "SELECT * FROM Win32_Printer WHERE Name = '" +
                printerName.Replace("\\", "\\\\").Replace("'", "\\'") + "'");

            foreach (ManagementObject printer in searcher.Get())
            {
                var portName = printer["PortName"]?.ToString()?.ToLowerInvariant();

                // Check if the port indicates a virtual/file printer
                if (portName != null && (portName.Contains("file:") ||
                                         portName.Contains("portprompt:") ||
                                         portName.Contains("xpsport:")))
                    return true;
            }
        }
        catch (Exception ex)
        {
            // A failed port check is only logged, and the printer then counts as a real one.
            _logger.LogWarning(ex, "Could not check printer port for {PrinterName}", printerName);
        }

        return false;
    }

    /// <summary>
    /// Prints a document using Aspose.PDF library
    /// </summary>
    public async Task PrintWithAspose(
        string path,
        string printerName,
        int copies,
        int? paperSourceIndex = null,
        int? duplexMode = null,
        bool? isAutoResizePdf = false,
        int? paperWidth = null,
        int? paperHeight = null,
        int? paperKindRaw = null,
        int? orientation = null,
        CancellationToken cancellationToken = default)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException("PDF file not found", path);

        // License loading - try with resource, but continue without if fails.
        var license = new Aspose.Pdf.License();
        // A missing or invalid license is logged, and printing continues without it.
        try
        {
            using var stream = new MemoryStream(Resources.Aspose_PDF_NET);
            license.SetLicense(stream);
            _logger.LogDebug("Aspose.PDF license loaded successfully from embedded resource");
        }
        catch (Exception licenseEx)
        {
            _logger.LogWarning(licenseEx,
                "Failed to load Aspose.PDF license from resource, continuing without license");
        }

        // Aspose printing is synchronous, so it runs on the thread pool. Cancellation is checked
        // only before the work starts and just before printing, not while pages are sent.
        await Task.Run(() =>
        {
            using var pdfViewer = new PdfViewer();

            try
            {
                pdfViewer.BindPdf(path);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to bind PDF file: {FilePath}", path);
                throw new InvalidOperationException("Invalid or corrupted PDF file: " + ex.Message, ex);
            }

            // PdfViewer behaviour settings
            pdfViewer.AutoResize = isAutoResizePdf ?? false;
            // Aspose rotates pages itself only when no orientation is requested.
            pdfViewer.AutoRotate = orientation == null;
            // No page dialog is shown, so printing needs no user interaction.
            pdfViewer.PrintPageDialog = false;

            // Printer settings
            var printerSettings = new PrinterSettings
            {
                PrinterName = printerName,
                PrintToFile = false,
                FromPage = 0,
                ToPage = pdfViewer.PageCount,
                PrintRange = PrintRange.SomePages,
                Copies = (short)copies
            };

            //PageSettings
            var pageSettings = new PageSettings();
            // Sizes are in hundredths of an inch. The defaults 827 x 1169 are 8.27 x 11.69 in,
            // about 210 x 297 mm (A4). Setting paperKindRaw only changes the size name to
            // "Custom".
            string paperKind = paperKindRaw.HasValue ? "Custom" : "A4";
            int widthMils = paperWidth ?? 827;   // 100th of an inch
            int heightMils = paperHeight ?? 1169; // 100th of an inch

            pageSettings.PaperSize = new PaperSize(paperKind, widthMils, heightMils);
            // The size is applied to both the page settings and the printer's default page
            // settings.
            printerSettings.DefaultPageSettings.PaperSize = pageSettings.PaperSize;
            pageSettings.Margins = new Margins(0, 0, 0, 0);

            // Apply the orientation if requested (1: Portrait, 2: Landscape)
            if (orientation.HasValue)
                pageSettings.Landscape = orientation == 2;

            // Apply the paper source (tray) if requested: its index in the printer's paper sources
            if (paperSourceIndex.HasValue)
                pageSettings.PaperSource = new System.Drawing.Printing.PrinterSettings { PrinterName = printerName }
                    .PaperSources.Cast<System.Drawing.Printing.PaperSource>().ElementAt(paperSourceIndex.Value).ToAsposePaperSource();

            // Apply duplex mode if requested (-1: Default, 1: Simplex, 2: Vertical, 3: Horizontal)
            printerSettings.Duplex = (Duplex)(duplexMode ?? (int)Duplex.Default);

            _logger.LogInformation(
                "Printing to {PrinterName}, Pages: {PageCount}, Copies: {Copies}",
                printerName, pdfViewer.PageCount, copies);
            cancellationToken.ThrowIfCancellationRequested();

            // Perform printing
            pdfViewer.PrintDocumentWithSettings(pageSettings, printerSettings);

            pdfViewer.Close();
        }, cancellationToken);
    }

    /// <summary>
    /// Makes two requests. The first, sent with the bearer token, returns a presigned URL as a JSON
    /// string; the second downloads the PDF from that URL. The GUID file name keeps concurrent jobs
    /// from overwriting each other's files.
    /// </summary>
    public async Task<string> DownloadFileToTempFolderAsync(string fileUrl, string token,
        CancellationToken cancellationToken = default)
    {
        var tempPath = Path.GetTempPath();
        var fileName = $"SmartHub_{Guid.NewGuid()}.pdf";
        var tempFilePath = Path.Combine(tempPath, fileName);

        var httpClient = _httpClientFactory.CreateClient("Document");
        // HttpClient accepts a new Timeout only before its first request. The 30 minutes apply to
        // each of the two requests.
        httpClient.Timeout = TimeSpan.FromMinutes(30);
        httpClient.DefaultRequestHeaders.Authorization = new("Bearer", token);

        try
        {
            _logger.LogInformation("Requesting presigned URL from {FileUrl}", fileUrl);
            var response =
                await httpClient.GetAsync(fileUrl, cancellationToken);
            response.EnsureSuccessStatusCode();

            // Get presigned URL from streaming response content
            var presignedUrlText = await response.Content.ReadAsStringAsync(cancellationToken);

            var downloadUrl = presignedUrlText.Trim('"');
            var actualFileUri = new Uri(downloadUrl);

            // The presigned URL carries its own authorization: the token goes to the server only
            httpClient.DefaultRequestHeaders.Authorization = null;

            _logger.LogInformation("Downloading file from presigned URL");

            // Download the actual file using the presigned URL
            var fileBytes = await httpClient.GetByteArrayAsync(actualFileUri,
                cancellationToken);

            // An empty body counts as a failure, so no zero-byte file is written.
            if (fileBytes is null || fileBytes.Length == 0)
                throw new InvalidOperationException("Downloaded file is empty or null");

            // Write to temp file
            await File.WriteAllBytesAsync(tempFilePath, fileBytes, cancellationToken);

            _logger.LogInformation("File downloaded successfully to {FilePath}", tempFilePath);
            return tempFilePath;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Download failed: {Message}", ex.Message);

            // Clean up temp file if it exists
            if (File.Exists(tempFilePath)) File.Delete(tempFilePath);

            throw;
        }
    }
}
