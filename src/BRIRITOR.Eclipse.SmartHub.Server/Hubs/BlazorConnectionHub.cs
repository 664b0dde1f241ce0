/*
 * Lets a connected client manage server connections and the OAuth sign-in flow.
 * ReceiveServerConnection connects through the worker and fills in the company name from the
 * server's user-info endpoint when an access token is cached. It then saves the connection. For
 * sign-in, SignInAsync starts the flow. HandleAuthenticationAsync decrypts the callback, passes it
 * to the authentication service and, on success, caches a Success result under the OAuth state.
 * IsServerAuthenticated reads that cache entry and Logout removes it. The injected IMemoryCache is
 * the only state shared between calls: access tokens are keyed by connection id and authentication
 * results by state string.
 */
using System.Net;
using System.Text.Json;
using ErrorOr;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Mappers;
using BRIRITOR.Eclipse.SmartHub.Server.Services;
using BRIRITOR.Eclipse.SmartHub.Server.Workers;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
using BRIRITOR.Eclipse.Shared.Constants;
using BRIRITOR.Eclipse.Shared.Exceptions;
using HubConnection = Microsoft.AspNetCore.SignalR.Client.HubConnection;
using BRIRITOR.Eclipse.SmartHub.Service.DTOs;
using System;
using System.Linq;
using System.Web;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using Newtonsoft.Json;

namespace BRIRITOR.Eclipse.SmartHub.Server.Hubs;

/// <summary>
/// SignalR creates a hub instance per invocation, so anything that must outlive one call is kept in
/// the injected cache, not in fields.
/// </summary>
public class BlazorConnectionHub : Hub
{
    private readonly HubConnectionWorker _hubConnectionWorker;
    private readonly ITokenSchedulerService _tokenSchedulerService;
    private readonly IServerConnectionService _serverConnectionService;
    private readonly IClientAuthenticationService _clientAuthenticationService;
    private readonly IMemoryCache _cache;
    private readonly IConfiguration _configuration;
    private readonly IHttpClientFactory _httpClientFactory;

    public BlazorConnectionHub(HubConnectionWorker hubConnectionWorker, IServerConnectionService serverConnectionService, IClientAuthenticationService clientAuthenticationService, IMemoryCache cache, ITokenSchedulerService tokenSchedulerService, IConfiguration configuration, IHttpClientFactory httpClientFactory)
    {
        _hubConnectionWorker = hubConnectionWorker;
        _serverConnectionService = serverConnectionService;
        _clientAuthenticationService = clientAuthenticationService;
        _cache = cache;
        _tokenSchedulerService = tokenSchedulerService;
        _configuration = configuration;
        _httpClientFactory = httpClientFactory;
    }

    public override async Task OnConnectedAsync()
    {
        await base.OnConnectedAsync();
    }

    /// <summary>
    /// Expects a ServerConnection as JSON, and a null string is ignored. The status becomes
    /// Connected only when the worker returns a connection in the Connected state; otherwise the
    /// status sent by the client is kept. The connection is saved either way. On any exception it
    /// is saved as Failed and a generic EclipseException is thrown, so the detail stays in the log.
    /// </summary>
    public async Task ReceiveServerConnection(string connection)
    {
        if (connection != null)
        {
            // Deserialization sits outside the try block, so malformed JSON propagates without the
            // Failed update below.
            var connectionModel = System.Text.Json.JsonSerializer.Deserialize<ServerConnection>(connection);
            try
            {
                var serverConnection = await _hubConnectionWorker.ConnectToServerAsync(
                    connectionModel,
                    Context.ConnectionAborted
                );

                if (serverConnection != null && serverConnection.State == HubConnectionState.Connected)
                {
                    connectionModel.Status = ConnectionStatus.Connected.ToString();
                }
                // The access token is looked up under the connection's Id. When none is cached,
                // Company is left as the client sent it.
                if (_cache.TryGetValue(connectionModel.Id, out string accessToken))
                {
                    var userInfoResult = await GetUserInfo(accessToken, connectionModel.ServerUrl);

                    if (userInfoResult.IsError)
                    {
                        Serilog.Log.Error("Failed to get user info");
                        connectionModel.Company = "Unknown";
                    }
                    else
                    {
                        connectionModel.Company = userInfoResult.Value?.CompanyName;
                    }

                }
                await _serverConnectionService.UpdateConnection(connectionModel.ToApiModel());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "ReceiveServerConnection: Exception occurred");
                connectionModel.Status = ConnectionStatus.Failed.ToString();
                await _serverConnectionService.UpdateConnection(connectionModel.ToApiModel());
                throw new EclipseException(ExceptionErrorCode.Unspecified, "Internal Server Error");
            }
        }
    }

    /// <summary>
    /// Uses the named OAuth client with BaseAddress set to the server URL, so the relative
    /// UserInfoUrl resolves against it, and sends the token as a Bearer header. A non-success
    /// status, a null deserialization result or any exception, including an invalid serverUrl,
    /// becomes an Error.Failure instead of throwing. The caller therefore only checks IsError.
    /// </summary>
    private async Task<ErrorOr<UserInfoDto>> GetUserInfo(string token, string serverUrl)
    {
        try
        {
            var client = _httpClientFactory.CreateClient("OAuth");
            client.BaseAddress = new Uri(serverUrl);
            using var request = new HttpRequestMessage(HttpMethod.Get, EclipseApiUrl.UserInfoUrl);
            request.Headers.Add("Authorization", "Bearer " + token);
            using var response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                Serilog.Log.Error("User info request failed with status code: {StatusCode}", response.StatusCode);
                return Error.Failure("Cannot get user info", "A failure has occurred.");
            }

            var userInfoJson = await response.Content.ReadAsStringAsync();
            // Case-insensitive matching lets camelCase JSON fill PascalCase properties.
            // WhenWritingNull only affects serialization, not this read.
            var userInfo = System.Text.Json.JsonSerializer.Deserialize<UserInfoDto>(userInfoJson, new System.Text.Json.JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            });

            if (userInfo == null)
            {
                Serilog.Log.Error("Failed to deserialize user info response");
                return Error.Failure("Failed to deserialize user info response", "A failure has occurred.");
            }

            return userInfo;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Exception occurred during user info retrieval");
            return Error.Failure("Cannot get user info", "A failure has occurred.");
        }
    }

    /// <summary>
    /// Passes the raw string to the worker. For null it returns false without calling it.
    /// </summary>
    public async Task<bool> DeleteServerConnection(string connection)
    {
        if (connection != null)
        {
            return await _hubConnectionWorker.DeleteServerConnection(connection);
        }
        return false;
    }

    /// <summary>
    /// Converts the ErrorOr result into an EclipseResult holding the value and, when the result is
    /// an error, the first error's description. Exceptions are logged and rethrown.
    /// </summary>
    public async Task<EclipseResult<AuthUrlPipe>> SignInAsync(ServerConnectionApiModel connection, bool isAuthenticateOnly = false)
    {
        try
        {
            var result = await _clientAuthenticationService.SignInAsync(connection, isAuthenticateOnly);
            return new EclipseResult<AuthUrlPipe>(result.Value, result.IsError ? result.FirstError.Description : null);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "SignInAsync: Exception occurred");
            throw;
        }
    }

    /// <summary>
    /// The key is the OAuth state string. An AuthenticationResult entry is returned as stored. A
    /// bool entry under the same key is mapped to Success or to a Failure with code 0, because the
    /// typed TryGetValue only matches values of the requested type. With no entry, the first field
    /// is false, just as for a failure.
    /// </summary>
    public AuthenticationResult IsServerAuthenticated(string authState)
    {
        try
        {
            if (_cache.TryGetValue(authState, out AuthenticationResult result))
            {
                return result;
            }

            if (_cache.TryGetValue(authState, out bool success))
            {
                return success ?
                    AuthenticationResult.Success() :
                    AuthenticationResult.Failure(0, "Authentication failed");
            }

            return new AuthenticationResult(false, null, null);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "IsServerAuthenticated: Exception occurred");
            return AuthenticationResult.Failure(500, ex.Message);
        }
    }

    /// <summary>
    /// Only the cached state entry is removed. The method returns true whether or not the key
    /// existed.
    /// </summary>
    public bool Logout(string authState)
    {
        try
        {
            _cache.Remove(authState);
            return true;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Logout: Exception occurred");
            return false;
        }
    }

    /// <summary>
    /// Gets the shared named-pipe key and decrypts the message into a query string. Its pairs
    /// become a dictionary, which is round-tripped through Newtonsoft JSON to fill an
    /// OAuthCallbackDto. That DTO goes to the authentication service, and on success Success is
    /// cached under the callback's state for IsServerAuthenticated. Every failure comes back as a
    /// false EclipseResult with a user-facing message rather than an exception.
    /// </summary>
    public async Task<EclipseResult<bool>> HandleAuthenticationAsync(string encryptedMessage)
    {
        try
        {
            // Get the named pipe key used for symmetric encryption
            var namedPipeKey = AppProtection.GetNamedPipeKey();
            if (string.IsNullOrEmpty(namedPipeKey))
            {
                Serilog.Log.Error("HandleAuthenticationAsync: NamedPipeKey is missing or empty");
                return new EclipseResult<bool>(false, "Configuration error. Please try again");
            }

            // Decrypt the received callback data using the shared key
            var decryptedData = EncryptionService.DecryptResourceObjectId(encryptedMessage, namedPipeKey);

            // Parse the decrypted query string
            var dict = HttpUtility.ParseQueryString(decryptedData);
            // The NameValueCollection indexer joins repeated keys with commas. For example,
            // "state=a&state=b" puts "a,b" into the DTO.
            var oAuthDto = JsonConvert.DeserializeObject<OAuthCallbackDto>(JsonConvert.SerializeObject(dict.Cast<string>().ToDictionary(k => k, v => dict[v])));

            if (oAuthDto == null)
            {
                Serilog.Log.Error("HandleAuthenticationAsync: Failed to deserialize OAuth callback data");
                return new EclipseResult<bool>(false, "Something wrong happen. Please try again");
            }

            var result = await _clientAuthenticationService.HandleAuthenticationAsync(oAuthDto);

            // Extract state from decrypted data
            var stateValues = dict.GetValues("state");
            string? state = null;
            if (stateValues != null && stateValues.Length > 0)
            {
                state = stateValues[0];
            }

            if (result.IsError)
            {
                var errorMessage = result.FirstError.Description;
                Serilog.Log.Error("HandleAuthenticationAsync: Client authentication service returned error: {ErrorDescription}", errorMessage);

                return new EclipseResult<bool>(false, errorMessage);
            }

            // Without a state nothing is cached, so IsServerAuthenticated keeps finding no entry
            // even though this call returns true.
            if (!string.IsNullOrEmpty(state))
            {
                _cache.Set(state, AuthenticationResult.Success());
            }
            return new EclipseResult<bool>(true, null);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "HandleAuthenticationAsync: Exception occurred during OAuth authentication processing");
            return new EclipseResult<bool>(false, "Something wrong happen. Please try again");
        }
    }
    /// <summary>
    /// Any exception from the scheduler is logged and turned into false, so the caller gets a bool
    /// instead of a hub error.
    /// </summary>
    public async Task<bool> DeleteRefreshTokenJob(int serverConnectionId)
    {
        try
        {
            await _tokenSchedulerService.DeleteTokenRefreshAsync(serverConnectionId);
            return true;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "DeleteRefreshTokenJob: Exception occurred");
            return false;
        }
    }
}
