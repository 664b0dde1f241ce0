namespace BRIRITOR.Eclipse.Shared.Model;

/// <summary>
/// Every field except Id is nullable, so readers must handle null for each. Status and ErrorMessage
/// are free text, not an enum.
/// </summary>
public class ApiClientJob
{
    public int Id { get; set; }

    public string? ClientDeviceName { get; set; }

    public string? DocumentUrl { get; set; }

    public string? PCName { get; set; }

    public string? ServerName { get; set; }

    public string? ServerUrl { get; set; }

    public string? Status { get; set; }

    public string? ErrorMessage { get; set; }

    public int? PaperSourceIndex { get; set; }

    public int? Duplex { get; set; }

    public int? PaperWidth { get; set; }

    public int? PaperHeight { get; set; }

    public int? PaperKindRaw { get; set; }

    public int? Orientation { get; set; }

    public bool? IsAutoSizePdf { get; set; }

    public DateTime? ProcessedDate { get; set; }
}
