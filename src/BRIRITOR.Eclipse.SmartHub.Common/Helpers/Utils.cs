/*
 * Network and URL helpers. They pick a free loopback port, check for absolute HTTP or HTTPS URLs,
 * and reduce a server address to scheme, authority and an optional /server segment before adding a
 * path.
 */
using System.Net;
using System.Net.Sockets;

namespace BRIRITOR.Eclipse.SmartHub.Common.Helpers;

public static class Utils
{
    public static int GetFreePort()
    {
        // Port 0 asks the operating system to assign an unused port, which is read back and then
        // released when the listener stops.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Validates if a URL is a valid HTTP or HTTPS URL
    /// </summary>
    public static bool IsValidHttpUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return false;

        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uriResult))
            return false;

        return uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps;
    }

    public static string FormatServerUrl(string serverUrl, string? appendPath = null)
    {
        if (string.IsNullOrWhiteSpace(serverUrl))
            throw new ArgumentException("Server URL cannot be null or empty", nameof(serverUrl));

        // Ensure http:// protocol if not present
        if (!serverUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
            !serverUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            serverUrl = "http://" + serverUrl;
        }

        // Validate the resulting URL
        if (!IsValidHttpUrl(serverUrl))
            throw new ArgumentException("Server URL must be a valid HTTP or HTTPS URL", nameof(serverUrl));

        Uri uri = new Uri(serverUrl);
        var formatUrl = uri.Scheme + "://" + uri.Authority;

        if (uri.AbsolutePath.Contains("server"))
        {
            formatUrl = formatUrl + "/server";
        }

        if (!string.IsNullOrWhiteSpace(appendPath))
        {
            // Appended as given, so the path needs its own leading slash, as in ConstructAuthUrl.
            formatUrl += appendPath;
        }

        return formatUrl;
    }

    public static string ConstructAuthUrl(string serverUrl)
    {
        return FormatServerUrl(serverUrl, "/oauth/authorize");
    }
}
