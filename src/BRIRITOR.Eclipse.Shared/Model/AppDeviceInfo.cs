/*
 * Holds the device, browser and app details reported by a client. HasData checks whether any of a
 * set of identifying fields carries a value. A private flag reads the ShouldLogAppDeviceInfo app
 * setting.
 */
using System.Configuration;

using BRIRITOR.Eclipse.Shared.Extensions;

namespace BRIRITOR.Eclipse.Shared.Model;

public class AppDeviceInfo
{
    public string? Cordova { get; set; }

    public string? Model { get; set; }

    public string? Platform { get; set; }

    public string? Uuid { get; set; }

    public string? Version { get; set; }

    public string? Manufacturer { get; set; }

    public bool IsVirtual { get; set; }

    public string? Serial { get; set; }

    public string? Name { get; set; }

    public string? Browser { get; set; }

    public string? BrowserVersion { get; set; }

    public string? OsName { get; set; }

    public string? OsVersion { get; set; }

    public string? AppName { get; set; }

    public string? AppVersion { get; set; }

    public string? DeviceModel { get; set; }

    public string? DeviceType { get; set; }

    public string? ExtendedAuditDescription { get; set; }

    /// <summary>
    /// Yields true when ShouldLogAppDeviceInfo has no value per HasValue. Otherwise
    /// Convert.ToBoolean parses it, accepting "true" or "false" in any case and throwing
    /// FormatException on other text.
    /// </summary>
    private bool ShouldLogDeviceInfoWithAuditDesc()
    {
        return !ConfigurationManager.AppSettings["ShouldLogAppDeviceInfo"].HasValue() || Convert.ToBoolean(ConfigurationManager.AppSettings["ShouldLogAppDeviceInfo"]);
    }

    public bool HasData()
    {
        // Stops at the first checked field that has a value. OsName, OsVersion, AppName,
        // AppVersion, DeviceModel, IsVirtual and ExtendedAuditDescription are not checked, so an
        // instance holding only those returns false.
        return Cordova.HasValue() ||
                Model.HasValue() ||
                Platform.HasValue() ||
                Uuid.HasValue() ||
                Version.HasValue() ||
                Manufacturer.HasValue() ||
                Version.HasValue() ||
                Serial.HasValue() ||
                Browser.HasValue() ||
                BrowserVersion.HasValue() ||
                DeviceType.HasValue() ||
                Name.HasValue();
    }
}
