/*
 * Holds a server connection's details and normalizes its URL whenever it is assigned.
 */
using System.Runtime.CompilerServices;

namespace BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;

public class ServerConnectionApiModel
{
    private string? _serverUrl;

    public int Id { get; set; }
    public string? ServerName { get; set; }
    public string? ServerUrl
    {
        get => _serverUrl;
        set
        {
            _serverUrl = value == null ? null : value.TrimEnd('/') + '/';
        }
    }
    public DateTime? UpdatedAt { get; set; }
    public string Company { get; set; } = "Unknown";

    public string? Message { get; set; }
    public string? Status { get; set; }
}
