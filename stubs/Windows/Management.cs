// Stand-in for System.Management (WMI) on non-Windows builds: Win32_Printer answers one object a printer folder
// (see PrinterFolders); every other class answers nothing.
using System.Collections;
using System.Text.RegularExpressions;
using SmartHub.WindowsStandIn;

namespace System.Management;

public class ManagementObjectSearcher : IDisposable
{
    private static readonly Regex Query = new(@"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+Name\s*=\s*'(.*)')?\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private readonly string _query;

    public ManagementObjectSearcher(string queryString) => _query = queryString;

    public ManagementObjectCollection Get()
    {
        var match = Query.Match(_query);
        if (!match.Success)
            throw new ManagementException("Invalid query");
        // Any class but Win32_Printer yields an empty collection here, whereas real WMI queries
        // the named class.
        if (!match.Groups[1].Value.Equals("Win32_Printer", StringComparison.OrdinalIgnoreCase))
            return new ManagementObjectCollection([]);

        var names = PrinterFolders.Names();
        if (match.Groups[2].Success)
        {
            var name = Regex.Replace(match.Groups[2].Value, @"\\(.)", "$1");
            names = names.Where(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
        return new ManagementObjectCollection(names.Select(n => new ManagementObject(new Dictionary<string, object?>
        {
            ["Name"] = n,
            ["Status"] = "Unknown",
            ["Location"] = null,
            ["PortName"] = PrinterFolders.PathOf(n),
        })).ToList());
    }

    public void Dispose() { }
}

public class ManagementObjectCollection(List<ManagementObject> objects) : IEnumerable<ManagementObject>, IDisposable
{
    public IEnumerator<ManagementObject> GetEnumerator() => objects.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose() { }
}

public class ManagementObject(Dictionary<string, object?> properties)
{
    /// <summary>
    /// An unknown property name gives null in this stub, unlike System.Management, which throws a
    /// ManagementException.
    /// </summary>
    public object? this[string propertyName] => properties.GetValueOrDefault(propertyName);
}

public class ManagementException(string message) : Exception(message);
