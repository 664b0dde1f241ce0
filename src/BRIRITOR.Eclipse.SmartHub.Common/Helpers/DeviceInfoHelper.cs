/*
 * Reads hardware details through WMI queries. GetWmiProperty builds a query from a class name and
 * a property name and returns that property from the first object found, or null. IsVirtualMachine
 * inspects the manufacturer and model strings of Win32_ComputerSystem and returns false on any
 * error.
 */
using System.Management;
using System.Text.RegularExpressions;

namespace BRIRITOR.Eclipse.SmartHub.Common.Helpers;

public static class DeviceInfoHelper
{
    /// <summary>
    /// Accepts only letters, digits and underscores, not starting with a digit, because both names
    /// are spliced into the query text; 'Win32_BIOS' passes while 'Name, Model' does not.
    /// </summary>
    private static readonly Regex WmiIdentifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

    public static string? GetWmiProperty(string className, string propertyName)
    {
        if (className is null || propertyName is null || !WmiIdentifier.IsMatch(className) || !WmiIdentifier.IsMatch(propertyName))
            return null;

        using var searcher = new ManagementObjectSearcher($"SELECT {propertyName} FROM {className}");
        foreach (var mgmtObj in searcher.Get())
        {
            return mgmtObj[propertyName]?.ToString();
        }
        return null;
    }
    public static bool IsVirtualMachine()
    {
        try
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
            {
                foreach (var item in searcher.Get())
                {
                    string manufacturer = item["Manufacturer"]?.ToString().ToLower() ?? "";

                    // Check Microsoft Hyper-V
                    if (manufacturer.Contains("microsoft") && item["Model"]?.ToString().ToUpperInvariant().Contains("VIRTUAL") == true)
                    {
                        return true;
                    }

                    // Check VMware, Xen, Oracle VirtualBox
                    if (manufacturer.Contains("vmware") || manufacturer.Contains("xen") || manufacturer.Contains("oracle"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
