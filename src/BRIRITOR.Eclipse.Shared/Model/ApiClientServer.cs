namespace BRIRITOR.Eclipse.Shared.Model;

public class ApiClientServer
{
    public string? ServerName { get; set; }

    public string? ServerUrl { get; set; }

    public string? PCName { get; set; }

    /// <summary>
    /// Starts as an empty list, so a server with no devices reads as empty rather than null unless
    /// null is assigned.
    /// </summary>
    public List<ApiClientDeviceDetail> ServerDeviceDetails { get; set; } = [];
}

public class ApiClientDeviceDetail
{
    public string? ClientDeviceName { get; set; }

    public string? ClientDeviceSetting { get; set; }

    public string? DeviceStatus { get; set; }

    public string? DeviceId { get; set; }

    public bool IsHidden { get; set; }
}
