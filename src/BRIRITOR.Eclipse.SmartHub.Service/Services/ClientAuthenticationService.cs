/*
 * Runs an OAuth authorization-code sign-in with PKCE against a server URL the caller supplies.
 * SignInAsync makes a verifier, its S256 challenge and a random state, caches the verifier and
 * connection under that state for 15 minutes, and returns the authorize URL together with the
 * state. HandleAuthenticationAsync takes that cache entry back when the callback arrives and
 * passes it to ExchangeCodeForTokensAsync. The exchange either only checks hub access with the new
 * access token, or saves the connection and token, schedules a refresh and caches the access token
 * by connection id. SignOutAsync deletes the stored token by id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;
using ErrorOr;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using Serilog;
using BRIRITOR.Eclipse.Shared.Extensions;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.Service.DTOs;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services
{
    public class ClientAuthenticationService : INotifyPropertyChanged, IClientAuthenticationService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        private readonly IAuthTokenRepository _authTokenRepository;

        private readonly IServerConnectionRepository _connectionRepository;

        private readonly ILogger<ClientAuthenticationService> _logger;

        private readonly ITokenSchedulerService _tokenSchedulerService;

        private readonly IConfiguration _configuration;

        /// <summary>
        /// Holds per-sign-in AuthTempData keyed by the state string, failed AuthenticationResult
        /// values under a state, and access tokens keyed by the int connection id.
        /// </summary>
        private readonly IMemoryCache _cache;

        private readonly IMapper _mapper;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Sent both in the authorize URL and in the token request body; the code exchange only
        /// succeeds if the two carry the same value.
        /// </summary>
        public static readonly string ClientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// Placed in the query unencoded; its spaces become %20 only through the UrlPathEncode pass
        /// over the whole query in SignInAsync.
        /// </summary>
        private const string Scope = "openid profile email offline_access api";

        /// <summary>
        /// Overwritten on each SignInAsync, but the callback reads the verifier from the state's
        /// cache entry instead, so overlapping sign-ins each keep their own verifier.
        /// </summary>
        private string _codeVerifier = null!;

        private bool _isAuthenticated;

        public ClientAuthenticationService(
            IHttpClientFactory httpClientFactory,
            IAuthTokenRepository authTokenRepository,
            ILogger<ClientAuthenticationService> logger,
            IMapper mapper,
            IServerConnectionRepository connectionRepository,
            IMemoryCache cache,
            ITokenSchedulerService tokenSchedulerService,
            IConfiguration configuration
        )
        {
            _httpClientFactory = httpClientFactory;
            _authTokenRepository = authTokenRepository;
            _logger = logger;
            _mapper = mapper;
            _connectionRepository = connectionRepository;
            _cache = cache;
            _tokenSchedulerService = tokenSchedulerService;
            _configuration = configuration;
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes, so repeated
        /// successful callbacks notify once.
        /// </summary>
        public bool IsAuthenticated
        {
            get => _isAuthenticated;
            private set
            {
                if (_isAuthenticated != value)
                {
                    _isAuthenticated = value;
                    OnPropertyChanged(nameof(IsAuthenticated));
                }
            }
        }

        public async Task<ErrorOr<AuthUrlPipe>> SignInAsync(
            ServerConnectionApiModel svConnection,
            bool isAuthenticateOnly = false
        )
        {
            // Validate serverUrl is not null or empty
            if (string.IsNullOrWhiteSpace(svConnection.ServerUrl))
            {
                return Error.Validation(
                    "General.Validation",
                    "Server URL cannot be null or empty"
                );
            }

            //Construct AuthUrl with validation
            string authServerUrl;
            // An ArgumentException from building the auth URL becomes a validation error; any
            // other exception propagates to the caller.
            try
            {
                authServerUrl = Utils.ConstructAuthUrl(svConnection.ServerUrl);
            }
            catch (ArgumentException)
            {
                return Error.Validation(
                    "General.Validation",
                    "Server URL must be a valid HTTP or HTTPS URL (e.g., http://localhost:8080 or https://example.com)"
                );
            }

            // The verifier must come first: the challenge is the SHA-256 of this exact string, and
            // the server checks the verifier sent at token exchange against it.
            _codeVerifier = GenerateCodeVerifier();
            string codeChallenge = GenerateCodeChallenge(_codeVerifier);

            // The state is the only key back to this sign-in; a callback arriving more than 15
            // minutes later (absolute, by local clock) finds no entry and is rejected as
            // Forbidden.
            var state = GenerateState();
            var options = new MemoryCacheEntryOptions
            {
                AbsoluteExpiration = DateTime.Now.AddMinutes(15),
            };

            _cache.Set(
                state,
                new AuthTempData
                {
                    CodeVerifier = _codeVerifier,
                    ServerConnection = svConnection,
                    AuthServerUrl = authServerUrl,
                    IsAuthenticateOnly = isAuthenticateOnly,
                },
                options
            );
            // client_id, redirect_uri, code_challenge, nonce and state are form-encoded one by
            // one, which turns spaces into '+'; scope is left raw.
            var partialUrl =
                $"client_id={HttpUtility.UrlEncode(ClientId)}&"
                + $"response_type=code&"
                + $"redirect_uri={HttpUtility.UrlEncode(EclipseApiUrl.RedirectUri)}&"
                + $"code_challenge={HttpUtility.UrlEncode(codeChallenge)}&"
                + $"code_challenge_method=S256&"
                + $"scope={Scope}&"
                + $"nonce={HttpUtility.UrlEncode("wsOA68lFs3GU8871ObPuUpT5xqViq4s6")}&"
                + $"state={HttpUtility.UrlEncode(state)}&"
                + $"prompt=select_account";

            // UrlPathEncode over the joined query turns the spaces left in scope into %20, e.g.
            // "scope=openid profile" becomes "scope=openid%20profile".
            return new AuthUrlPipe(
                authServerUrl + "?" + HttpUtility.UrlPathEncode(partialUrl),
                state
            );
        }

        public async Task<ErrorOr<Success>> HandleAuthenticationAsync(
            OAuthCallbackDto oAuthCallbackDto
        )
        {
            // Any exception in validation or exchange becomes a Failure carrying the exception
            // message; ExchangeCodeForTokensAsync also catches its own exceptions.
            try
            {
                // Validate state - check if state exists in cache (non-destructive check)
                if (
                    !_cache.TryGetValue<AuthTempData>(oAuthCallbackDto.State, out var cachedData)
                    || cachedData is null
                )
                {
                    Log.Error("OAuth state validation failed - state not found or expired");
                    return Error.Forbidden(
                        "General.Forbidden",
                        "Your state is removed or expired. Please login again"
                    );
                }

                // Remove the state from cache after successfully validating it exists
                _cache.Remove(oAuthCallbackDto.State);

                // The state was removed before this exchange, so each state can be used once: a
                // replayed callback fails the lookup above even if this exchange goes on to fail.
                var tokenExchangeRequest = new TokenExchangeRequestDto(
                    ClientId,
                    oAuthCallbackDto.Code,
                    cachedData.CodeVerifier
                );

                //Exchange access and refresh token
                var authenticationResult = await ExchangeCodeForTokensAsync(
                    tokenExchangeRequest,
                    cachedData
                );

                if (!authenticationResult.IsAuthenticated)
                {
                    // A failed result is kept under the same state for 15 days; a repeated
                    // callback with that state still fails the AuthTempData lookup above, because
                    // the cached value is of another type.
                    var options = new MemoryCacheEntryOptions
                    {
                        AbsoluteExpiration = DateTime.Now.AddDays(15),
                    };

                    _cache.Set(
                        oAuthCallbackDto.State,
                        authenticationResult,
                        options
                    );
                    Log.Error(
                        "Token exchange failed. Status: {StatusCode}, Message: {Message}",
                        authenticationResult.StatusCode,
                        authenticationResult.ErrorMessage
                    );

                    // With no status code, the result's own message or a default text is shown;
                    // with one, e.g. status 401 and message invalid_grant, the text is "HTTP 401:
                    // invalid_grant".
                    var message = !authenticationResult.StatusCode.HasValue
                        ? authenticationResult.ErrorMessage
                            ?? "Cannot create your session. Please try again!"
                        : $"HTTP {authenticationResult.StatusCode}: {authenticationResult.ErrorMessage}";

                    return Error.Failure("General.Failure", message);
                }

                // Also reached in authenticate-only mode, where no token was stored, so
                // IsAuthenticated reports a successful callback rather than a saved session.
                IsAuthenticated = true;
                return Result.Success;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception occurred during OAuth authentication processing");
                return Error.Failure(
                    "General.Failure",
                    ex.Message
                );
            }
        }

        /// <summary>
        /// Gives the named "OAuth" client a base address with exactly one trailing slash and a
        /// 30-second timeout; e.g. ".../oauth//" and ".../oauth" both become ".../oauth/", so a
        /// relative request path is appended after oauth instead of replacing it.
        /// </summary>
        public static HttpClient CreateAuthHttpClient(string url, IHttpClientFactory httpClientFactory)
        {
            var client = httpClientFactory.CreateClient("OAuth");

            var baseUrl = url.TrimEnd('/') + "/";

            client.BaseAddress = new Uri(baseUrl);
            client.Timeout = new TimeSpan(0, 0, 30);

            return client;
        }

        /// <summary>
        /// Returns an AuthenticationResult instead of throwing: missing AuthTempData gives 400, a
        /// non-success token response keeps its own status, a null body gives 500, and any
        /// exception gives 500 with its message.
        /// </summary>
        private async Task<AuthenticationResult> ExchangeCodeForTokensAsync(
            TokenExchangeRequestDto tokenExchangeRequest,
            AuthTempData? authTempData
        )
        {
            if (authTempData is null)
            {
                Log.Error("AuthTempData is null - cannot proceed with token exchange");
                return AuthenticationResult.Failure(400, "AuthTempData is null - cannot proceed with token exchange");
            }

            try
            {
                // Prefers the connection's ServerUrl over the constructed auth URL; the same value
                // later derives the hub API address.
                var serverUrl = authTempData.ServerConnection.ServerUrl ?? authTempData.AuthServerUrl;
                var httpClient = CreateAuthHttpClient(serverUrl, _httpClientFactory);
                var tokenRequest = new HttpRequestMessage(
                    HttpMethod.Post,
                    EclipseApiUrl.TokenUrl
                );

                // Serialized with default options, so the JSON keys are the property names
                // ClientId, GrantType, Code and CodeVerifier as written; only the response below
                // is read as snake_case.
                var requestBody = new
                {
                    ClientId,
                    tokenExchangeRequest.GrantType,
                    tokenExchangeRequest.Code,
                    tokenExchangeRequest.CodeVerifier,
                };

                var jsonContent = new StringContent(
                    JsonSerializer.Serialize(requestBody),
                    Encoding.UTF8,
                    "application/json"
                );

                tokenRequest.Content = jsonContent;
                // Explicitly set the Content-Type header to ensure it's overridden
                tokenRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = await httpClient.SendAsync(tokenRequest);

                // The raw response body becomes the error message, or a text naming the status
                // when the body is blank.
                if (!response.IsSuccessStatusCode)
                {
                    var errorContentToken = await response.Content.ReadAsStringAsync();
                    Log.Error(
                        "Token exchange failed with status code: {StatusCode}, Message: {Message}",
                        response.StatusCode, errorContentToken);

                    return AuthenticationResult.Failure((int)response.StatusCode,
                        string.IsNullOrWhiteSpace(errorContentToken)
                        ? $"Token exchange failed with status code: {response.StatusCode}"
                        : errorContentToken);
                }

                var responseContent = await response.Content.ReadAsStringAsync();
                // SnakeCaseLower maps JSON fields such as access_token onto properties such as
                // AccessToken.
                var tokenResponse = JsonSerializer.Deserialize<TokenResponseDto>(
                    responseContent,
                    new JsonSerializerOptions
                    {
                        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower
                    }
                );
                if (tokenResponse == null)
                {
                    Log.Error("Failed to deserialize token response");
                    return AuthenticationResult.Failure(500, "Failed to deserialize token response");
                }

                // HANDLE AURA HUB CONNECTION (IF ANY)
                if (authTempData.IsAuthenticateOnly)
                {
                    // Authenticate-only mode only checks that the new access token can reach the
                    // hub endpoint and then returns: nothing is saved, scheduled or cached. An
                    // attached debugger or the flag read here selects a local hub API.
                    var useLocalAuraApi = _configuration.GetValue<bool>("AuraApi:UseLocalAuraApi", false);
                    var localAuraApiUrl = _configuration.GetValue<string>("AuraApi:LocalAuraApiUrl");

                    string auraApiUrl;
                    if (System.Diagnostics.Debugger.IsAttached || useLocalAuraApi)
                    {
                        // An empty configured local URL falls back to a fixed localhost address.
                        auraApiUrl = localAuraApiUrl.IsNotNullNorEmpty() ? localAuraApiUrl ?? "" : "http://localhost:5202/aurahub";
                        Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Using local Aura API: {Url} ===", auraApiUrl);
                    }
                    else
                    {
                        // Every "/oauth" in the server URL is removed, then the API segment is
                        // appended directly if the result ends in '/', otherwise after a '/'.
                        var baseUrl = serverUrl.Replace("/oauth", "");
                        auraApiUrl = baseUrl.EndsWith('/') ? $"{baseUrl}auraApi" : $"{baseUrl}/auraApi";
                        Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connecting to {Url} ===", auraApiUrl);
                    }

                    var auraApiClient = _httpClientFactory.CreateClient("AuraApi");
                    // Trailing slashes are normalized to one, as in CreateAuthHttpClient, so the
                    // relative hub path resolves under the API segment.
                    var auraBaseUrl = auraApiUrl.TrimEnd('/') + "/";
                    auraApiClient.BaseAddress = new Uri(auraBaseUrl);

                    var httpRequest = new HttpRequestMessage(HttpMethod.Get, EclipseApiUrl.HubUrl);
                    // The access token from the exchange goes out as a Bearer token; this request
                    // is the only use made of it in this mode.
                    httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenResponse.AccessToken);

                    var hubsResponse = await auraApiClient.SendAsync(httpRequest);

                    if (!hubsResponse.IsSuccessStatusCode)
                    {
                        var errorContent = await hubsResponse.Content.ReadAsStringAsync();

                        // Check if it's a 403 Forbidden (Permission denied) error
                        if (hubsResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
                        {
                            // A 403 is reported as a permission error, with the server's body
                            // appended when it has one; other failures keep their status and body,
                            // or a default text.
                            var permissionError = string.IsNullOrWhiteSpace(errorContent)
                                ? "Permission error: Missing or insufficient permissions to access Aura Hub."
                                : "Permission error: " + errorContent;
                            Log.Error("403 Forbidden: {Message}", permissionError);
                            return AuthenticationResult.Failure(403, permissionError);
                        }

                        Log.Error("Failed to send request to Hubs AuraAPI Endpoint: {Message}",
                            errorContent, hubsResponse.StatusCode, httpRequest.RequestUri);

                        return AuthenticationResult.Failure((int)hubsResponse.StatusCode,
                            string.IsNullOrWhiteSpace(errorContent) ? "Failed to validate Aura Hub access" : errorContent);
                    }
                    return AuthenticationResult.Success();
                }

                // Status is set on the incoming model and again on the mapped entity, so the saved
                // connection is marked Authenticated whatever the mapping copies.
                authTempData.ServerConnection.Status = ConnectionStatus.Authenticated.ToString();

                var serverConnection = _mapper.Map<ServerConnection>(authTempData.ServerConnection);

                serverConnection.Status = ConnectionStatus.Authenticated.ToString();
                // The returned connection supplies the Id that keys both the stored token and the
                // cached access token.
                var connection = await _connectionRepository.AddOrUpdateAsync(serverConnection);

                var authToken = new AuthToken
                {
                    ServerConnectionId = connection.Id,
                };

                // The token fields are mapped onto the entity that already carries
                // ServerConnectionId, and the repository's returned entity is used from here on.
                authToken = _mapper.Map(tokenResponse, authToken);

                authToken = await _authTokenRepository.AddOrUpdate(authToken);
                // A token with no ExpiredAt is treated as expiring 9 minutes from now (UTC) when
                // its refresh is scheduled.
                var expiredDate = authToken.ExpiredAt ?? DateTime.UtcNow.AddMinutes(9);

                await _tokenSchedulerService.ScheduleTokenRefreshAsync(
                    null,
                    authToken.ServerConnectionId,
                    expiredDate
                );

                // Cached under the int connection id with no expiration options, so the entry
                // stays until it is removed or replaced.
                _cache.Set(connection.Id, tokenResponse.AccessToken);
                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception occurred during token exchange");
                return AuthenticationResult.Failure(500, ex.Message);
            }
        }

        /// <summary>
        /// serverId must parse as an int; a non-numeric value throws FormatException, which is
        /// logged with the id and rethrown, as are repository errors.
        /// </summary>
        public async Task SignOutAsync(string serverId)
        {
            try
            {
                await _authTokenRepository.DeleteAsync(int.Parse(serverId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception occurred during sign out for server ID: {ServerId}", serverId);
                throw;
            }
        }

        /// <summary>
        /// Encodes 32 random bytes as unpadded base64url: 44 base64 characters minus the one '='
        /// give a 43-character verifier.
        /// </summary>
        private string GenerateCodeVerifier()
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        /// <summary>
        /// Builds the S256 challenge: the SHA-256 of the verifier's UTF-8 bytes in the same
        /// unpadded base64url form, also 43 characters because the hash is 32 bytes.
        /// </summary>
        private string GenerateCodeChallenge(string codeVerifier)
        {
            using (var sha256 = SHA256.Create())
            {
                var challengeBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(codeVerifier));
                return Convert.ToBase64String(challengeBytes)
                    .TrimEnd('=')
                    .Replace('+', '-')
                    .Replace('/', '_');
            }
        }

        /// <summary>
        /// Uses the same encoding as the verifier; the result is the cache key that ties a callback
        /// to its sign-in, so it must be unguessable and new for each attempt.
        /// </summary>
        private string GenerateState()
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        /// <summary>
        /// CallerMemberName fills in the name when the method is called from a property without
        /// arguments; IsAuthenticated passes the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds what the callback needs from its sign-in, cached under the state; CodeVerifier and
        /// AuthServerUrl must be set at creation, and ServerConnection defaults to an empty model.
        /// </summary>
        private record AuthTempData
        {
            public ServerConnectionApiModel ServerConnection { get; set; } = new();
            public required string CodeVerifier { get; set; }
            public required string AuthServerUrl { get; set; }
            public bool IsAuthenticateOnly { get; set; }
        }
    }
}
