using System.Diagnostics;
using System.IO.Pipes;
using System.Net.Http.Json;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using Serilog;

namespace BRIRITOR.Eclipse.SmartHub.UI.Services
{
    /// <summary>
    /// The eclipsesmarthub: URI-scheme handler: the UI program started with the OAuth callback URL as its argument.
    /// It sends the encrypted query string over the named pipe to the running UI, opens its /login page and exits.
    /// </summary>
    public static class OAuthCallbackHandler
    {
        public static bool IsCallback(string[] args) =>
            args.Length == 1 && args[0].StartsWith(EclipseApiUrl.RedirectUri, StringComparison.OrdinalIgnoreCase);

        public static async Task<int> HandleAsync(string callbackUrl, string pipeName = ClientOAuthConstant.NAMED_PIPE_NAME)
        {
            // Only the query is forwarded, without its leading '?'. For example,
            // '...?code=a&state=b' sends 'code=a&state=b'.
            var query = new Uri(callbackUrl).Query.TrimStart('?');
            var encryptedMessage = EncryptionService.EncryptResourceObjectId(query, AppProtection.GetNamedPipeKey());

            // Every HTTP connection is opened over the named pipe. The BaseAddress host only fills
            // the request line; the running UI listens on that pipe.
            using var handler = new SocketsHttpHandler
            {
                ConnectCallback = async (_, cancellationToken) =>
                {
                    var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                    await pipe.ConnectAsync(cancellationToken);
                    return pipe;
                }
            };
            using var client = new HttpClient(handler) { BaseAddress = new Uri("http://localhost/") };
            var response = await client.PostAsJsonAsync("api/oauth/callback", encryptedMessage);
            Log.Information("OAuth callback handed to SmartHub: {StatusCode}", response.StatusCode);

            var portFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EclipseSmartHub", "appPort.txt");
            // The running UI writes this file at startup. If the file is missing, this throws
            // after the callback has already been posted.
            var loginUrl = $"http://localhost:{File.ReadAllText(portFile).Trim()}/login";
            try
            {
                Process.Start(new ProcessStartInfo(loginUrl) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Cannot open a browser; open {LoginUrl}", loginUrl);
            }
            // Only the POST decides the exit code: 0 on success, 1 otherwise. A failed browser
            // launch does not change it.
            return response.IsSuccessStatusCode ? 0 : 1;
        }
    }
}
