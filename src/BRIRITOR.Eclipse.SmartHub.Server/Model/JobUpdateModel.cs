/*
 * Plain data holder with public settable fields; text fields start as empty strings, Timestamp is
 * set to the UTC time at construction, and ErrorMessage may be null.
 */
namespace BRIRITOR.Eclipse.SmartHub.Server.Model;

public class JobUpdateModel
{
    public string JobId { get; set; } = string.Empty;

    public int ServerConnectionId { get; set; }

    public string PrinterName { get; set; } = string.Empty;

    public string DocumentUrl { get; set; } = string.Empty;

    public string Status { get; set; } = string.Empty;

    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    public string? ErrorMessage { get; set; }
}
