/*
 * Keeps one SignalR client connection open per stored server connection and turns job batches
 * pushed over those connections into local print jobs. ExecuteAsync runs
 * MonitorServerConnectionsAsync every 30 seconds. That pass calls ConnectToServerAsync for each
 * stored id missing from the shared _connections dictionary, and stops and removes entries whose
 * ids are no longer stored. Each connection is built by CreateHubConnectionAsync, which reads the
 * bearer token from the memory cache under the connection id, then gets two message handlers
 * before it starts. Incoming batches are deduplicated, filtered to this host, checked with an HTTP
 * permission call, then printed at most three at a time. Results go back to the hub and to the
 * local UI through IServerConnectionService, and a TokenRefreshed event rebuilds the matching
 * connection.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BRIRITOR.Eclipse.Shared.Extensions;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Server.Model;
using BRIRITOR.Eclipse.SmartHub.Server.Services;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
using BRIRITOR.Eclipse.SmartHub.Data.Mappers;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.Http.Connections;
using BRIRITOR.Eclipse.Shared.Model;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;

namespace BRIRITOR.Eclipse.SmartHub.Server.Workers
{
    /// <summary>
    /// Hosted service that owns every hub connection in _connections for its lifetime, and stops
    /// each of them in StopAsync before the host shuts down.
    /// </summary>
    public class HubConnectionWorker : BackgroundService
    {
        /// <summary>
        /// Upper bound on attempts within one ConnectToServerAsync call: five attempts with
        /// RETRY_INTERVAL seconds between them means at most four 3-second waits, so about 12
        /// seconds of waiting plus the time the attempts themselves take.
        /// </summary>
        private const int RETRY_ATTEMPTS = 5;
        private const int RETRY_INTERVAL = 3;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly IConfiguration _configuration;
        private readonly IMemoryCache _memoryCache;
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Keyed by server connection id. An entry is added only after StartAsync succeeds, so a
        /// failed connect leaves no key and the next monitor pass tries that id again.
        /// </summary>
        private readonly ConcurrentDictionary<int, HubConnection> _connections = new();
        /// <summary>
        /// Shared by all connections and batches, so at most three PrintDocument calls run at once
        /// in the whole process; a fourth job waits in WaitAsync until a slot is released.
        /// </summary>
        private readonly SemaphoreSlim _printJobSemaphore = new(3, 3);

        public HubConnectionWorker(
            IServiceScopeFactory serviceScopeFactory,
            IConfiguration configuration,
            IMemoryCache memoryCache,
            IConnectionEventService connectionEventService,
            IHttpClientFactory httpClientFactory)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _configuration = configuration;
            _memoryCache = memoryCache;
            _httpClientFactory = httpClientFactory;

            // Every TokenRefreshed event rebuilds the connection with that id so the new cached
            // token is used. The refresh method catches and logs its own errors, so none escape
            // into the event source.
            connectionEventService.TokenRefreshed += async (sender, args) =>
            {
                await RefreshConnectionWithNewTokenAsync(args.ServerConnectionId);
            };
        }

        /// <summary>
        /// Each pass reconciles connections and then waits 30 seconds. Cancellation from either
        /// step ends the loop; any other error is logged and the next pass starts 10 seconds later.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            Serilog.Log.Information("HubConnectionWorker.ExecuteAsync: Starting connection monitoring loop");

            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    await MonitorServerConnectionsAsync(stoppingToken);
                    await Task.Delay(TimeSpan.FromSeconds(30), stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    Serilog.Log.Information("HubConnectionWorker.ExecuteAsync: Monitoring loop canceled");
                    break;
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "HubConnectionWorker.ExecuteAsync: Error in monitoring loop");
                    // This wait runs inside the catch block, so cancellation during it is not
                    // caught by the loop and ends ExecuteAsync with OperationCanceledException.
                    await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken); // Delay before retry
                }
            }

            Serilog.Log.Information("HubConnectionWorker.ExecuteAsync: Connection monitoring loop stopped");
        }

        /// <summary>
        /// Each connection is stopped in its own try, so one failure does not keep the others from
        /// stopping. Entries are not removed or disposed here; base.StopAsync then cancels
        /// ExecuteAsync.
        /// </summary>
        public override async Task StopAsync(CancellationToken stoppingToken)
        {
            foreach (var connection in _connections.Values)
            {
                try
                {
                    await connection.StopAsync(stoppingToken);
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "HubConnectionWorker.StopAsync: Error stopping connections");
                }
            }
            await base.StopAsync(stoppingToken);
        }

        /// <summary>
        /// A new scope is created on each pass so scoped services are resolved fresh. Example: if
        /// the stored ids are {1,2} and _connections holds {2,3}, id 1 is connected, id 2 is left
        /// as it is and id 3 is stopped and removed.
        /// </summary>
        private async Task MonitorServerConnectionsAsync(CancellationToken stoppingToken)
        {
            using var scope = _serviceScopeFactory.CreateScope();
            var serverConnectionService = scope.ServiceProvider.GetRequiredService<IServerConnectionService>();

            var serverConnections = await serverConnectionService.GetAllConnectionsAsync();

            foreach (var connection in serverConnections)
            {
                // Entries that already exist are not checked for state; a dropped connection is
                // left to its automatic reconnect policy rather than rebuilt here.
                if (!_connections.ContainsKey(connection.Id))
                {
                    try
                    {
                        await ConnectToServerAsync(connection, stoppingToken);
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, "HubConnectionWorker.MonitorServerConnectionsAsync: Error connecting to {ServerName}", connection.ServerName);
                    }
                }
            }

            // ToList takes a snapshot of the ids to remove before the loop below changes the
            // dictionary.
            var removedConnections = _connections.Keys.Except(serverConnections.Select(sc => sc.Id)).ToList();
            foreach (var removedConnection in removedConnections)
            {
                try
                {
                    // TryRemove runs only after stop and dispose succeed, so if either throws, the
                    // entry stays and is tried again on the next pass.
                    await _connections[removedConnection].StopAsync(stoppingToken);
                    await _connections[removedConnection].DisposeAsync();
                    _connections.TryRemove(removedConnection, out _);
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "HubConnectionWorker.MonitorServerConnectionsAsync: Error removing connection {ConnectionId}", removedConnection);
                }
            }
        }

        /// <summary>
        /// Replaces any connection held for this id with a fresh one, retries the start, stores it
        /// and sends printer details. Returns null on failure, and in some failure cases also marks
        /// the stored status Offline. Called from the monitor loop and publicly.
        /// </summary>
        public async Task<HubConnection?> ConnectToServerAsync(ServerConnection connection, CancellationToken stoppingToken)
        {
            try
            {
                // Stop existing connection if any
                if (_connections.TryGetValue(connection.Id, out var existingConnection))
                {
                    Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Stopping existing connection for server ID: {ServerId} ===", connection.Id);
                    // Stopping is skipped for a connection that is already disconnected, but it is
                    // always disposed and removed so the new connection can take its key.
                    if (existingConnection.State != HubConnectionState.Disconnected)
                    {
                        await existingConnection.StopAsync(stoppingToken);
                    }
                    await existingConnection.DisposeAsync();
                    _connections.TryRemove(connection.Id, out _);
                }

                Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Creating hub connection for server ID: {ServerId} ===", connection.Id);

                // Attempt to connect and register listeners with retry
                var (hubConnection, retryCount) = await RetryConnectionAsync(async () =>
                {
                    var conn = await CreateHubConnectionAsync(connection, stoppingToken);

                    Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Registering connection handlers ===");

                    // Handlers capture this particular conn, so replies to a batch go out on the
                    // connection that delivered it.
                    conn.On<string, string>("ReceiveActiveJob", (requestId, message) =>
                    {
                        Serilog.Log.Information("=== HubConnectionWorker: Received 'ReceiveActiveJob' message. RequestId: {RequestId} ===", requestId);
                        HandleActiveJob(conn, message, requestId, connection);
                    });

                    // The server reports the result of registering this connection through this
                    // message; HandleServerConnectionMessage turns it into an Online or Offline
                    // status.
                    conn.On<string>("RecieveConnectionInfo", (message) =>
                    {
                        HandleServerConnectionMessage(conn, message, connection);
                    });

                    Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Starting hub connection ===");
                    try
                    {
                        await conn.StartAsync(stoppingToken);
                    }
                    catch
                    {
                        // Disposing before rethrowing means a failed attempt leaves nothing
                        // running when RetryConnectionAsync builds the next one.
                        await conn.DisposeAsync();
                        throw;
                    }

                    Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Connection started. State: {ConnectionState} ===", conn.State);

                    return conn; // Return connection to retryconnection
                }, stoppingToken);

                // retryCount is the number of failed attempts. If all five fail it is 5 and the
                // status becomes Offline. A null result with a count of 0–2 can only come from
                // cancellation before a third failure, and the status is left unchanged in that
                // case.
                if (hubConnection == null)
                {
                    // Only update status to Offline after repeated failed attempts
                    if (retryCount > 2)
                    {
                        Serilog.Log.Error("HubConnectionWorker.ConnectToServerAsync: Failed to create and start hub connection for {ServerName} after {RetryCount} attempts", connection.ServerName, retryCount);
                        await UpdateConnectionStatus(connection, connection.ToApiModel(), ConnectionStatus.Offline.ToString(), "Failed to create connection for " + connection.ServerName);
                    }
                    else
                    {
                        Serilog.Log.Warning("HubConnectionWorker.ConnectToServerAsync: Connection attempt failed for {ServerName}, retry count: {RetryCount} (keeping status as Processing)", connection.ServerName, retryCount);
                    }
                    return null;
                }

                // The entry is stored only here, after a successful start, which is what keeps the
                // monitor loop from reconnecting this id on later passes.
                _connections[connection.Id] = hubConnection;

                // Broadcast client printer detail
                await BroadcastPrinterDetail(hubConnection, connection);

                Serilog.Log.Information("=== HubConnectionWorker.ConnectToServerAsync: Connection established successfully for server ID: {ServerId} ===", connection.Id);
                return hubConnection;
            }
            catch (OperationCanceledException)
            {
                Serilog.Log.Information("HubConnectionWorker.ConnectToServerAsync: Connection cancelled for {ServerName}", connection.ServerName);
                return null;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "HubConnectionWorker.ConnectToServerAsync: Unexpected error connecting to {ServerName}", connection.ServerName);
                await UpdateConnectionStatus(connection, connection.ToApiModel(), ConnectionStatus.Offline.ToString(), "Failed to connect to " + connection.ServerName + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the connection and the number of failures before it. Example: two failures and
        /// then a success gives (conn, 2). Cancellation while an attempt runs gives (null, failures
        /// so far).
        /// </summary>
        private async Task<(HubConnection?, int)> RetryConnectionAsync(Func<Task<HubConnection>> connectionFunction, CancellationToken stoppingToken)
        {
            Serilog.Log.Information("=== HubConnectionWorker.RetryConnectionAsync: Starting retry logic ===");

            int retryCount = 0;
            while (!stoppingToken.IsCancellationRequested && retryCount < RETRY_ATTEMPTS)
            {
                try
                {
                    Serilog.Log.Information("=== HubConnectionWorker.RetryConnectionAsync: Attempting connection (attempt {RetryCount} of {MaxRetryAttempts}) ===", retryCount + 1, RETRY_ATTEMPTS);

                    var connection = await connectionFunction();

                    return (connection, retryCount);
                }
                catch (OperationCanceledException)
                {
                    Serilog.Log.Information("HubConnectionWorker.RetryConnectionAsync: Connection cancelled, stopping retry attempts");
                    return (null, retryCount);
                }
                catch (Exception ex)
                {
                    retryCount++;
                    // The fifth failure returns at once, without a final wait.
                    if (retryCount >= RETRY_ATTEMPTS)
                    {
                        Serilog.Log.Error(ex, "HubConnectionWorker.RetryConnectionAsync: Failed to connect after {MaxRetryAttempts} attempts, error: {ex}", RETRY_ATTEMPTS, ex);
                        return (null, retryCount);
                    }

                    Serilog.Log.Warning("HubConnectionWorker.RetryConnectionAsync: Connection attempt {RetryCount} failed: {ErrorMessage}. Retrying in {DelaySeconds} seconds...", retryCount, ex.Message, RETRY_INTERVAL);

                    // Cancellation during this wait throws out of the method instead of returning
                    // a tuple; ConnectToServerAsync catches that exception.
                    await Task.Delay(TimeSpan.FromSeconds(RETRY_INTERVAL), stoppingToken); // Delay before retry
                }
            }

            // Reached only when the token is found cancelled at the top of the loop, because every
            // other path returns from inside it.
            return (null, retryCount);
        }

        /// <summary>
        /// Builds and wires the connection but does not start it. Nothing in it awaits, so the
        /// returned task is already complete.
        /// </summary>
        private async Task<HubConnection> CreateHubConnectionAsync(ServerConnection connection, CancellationToken stoppingToken)
        {
            var useLocalAuraApi = _configuration.GetValue<bool>("AuraApi:UseLocalAuraApi", false);
            string url;

            // With a debugger attached or the configuration flag set, every server connection
            // points at the same configured local hub URL, and the connection's ServerUrl is
            // ignored.
            if (Debugger.IsAttached || useLocalAuraApi)
            {
                url = _configuration.GetValue<string>("AuraApi:LocalAuraApiUrl") ?? "http://localhost:5202/aurahub";
                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Using local Aura API: {Url} ===", url);
            }
            else
            {
                url = connection.ServerUrl.EndsWith('/')
                    ? connection.ServerUrl + "auraApi/aurahub"
                    : connection.ServerUrl + "/auraApi/aurahub";

                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connecting to {Url} ===", url);
            }

            var hubConnection = new HubConnectionBuilder()
                .WithUrl(url, options =>
                {
                    // The provider runs again each time the client negotiates, including on
                    // reconnects, so it picks up whatever token is cached under the connection id
                    // at that moment. When the cache has no token it returns null and no bearer
                    // token is sent.
                    options.AccessTokenProvider = () =>
                    {
                        if (_memoryCache.TryGetValue(connection.Id, out string? accessToken))
                        {
                            return Task.FromResult(accessToken);
                        }
                        Serilog.Log.Error("Missing access token for connection {ConnectionId}", connection.Id);
                        return Task.FromResult<string?>(null);
                    };
                })
                .ConfigureLogging(logging =>
                {
                    logging.AddConsole();

                    // The value must be a LogLevel name, because Enum.Parse is case-sensitive
                    // here. A bad value throws while Build runs this callback, and
                    // RetryConnectionAsync counts that as a failed attempt.
                    var logLevelString = _configuration.GetValue<string>("Logging:SignalR:LogLevel") ?? "Error";

                    logging.SetMinimumLevel(Enum.Parse<LogLevel>(logLevelString));
                })
                .WithAutomaticReconnect(new UnlimitedRetryPolicy())
                .Build();

            // A close that comes with an error marks the connection Offline. The update is started
            // without awaiting it, because the handler returns a completed task.
            hubConnection.Closed += error =>
            {
                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connection closed for server {ServerId}. Error: {Error} ===", connection.Id, error?.Message);

                // A close with no error passes nothing to the extension check, so closes such as
                // the ones started by StopAsync leave the status unchanged.
                if (error.IsNotNullNorEmpty())
                {
                    _ = UpdateConnectionStatus(connection, connection.ToApiModel(), ConnectionStatus.Offline.ToString(), error.Message);
                }

                return Task.CompletedTask;
            };
            hubConnection.Reconnecting += error =>
            {
                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connection reconnecting for server {ServerId}. Error: {Error} ===", connection.Id, error?.Message);
                return Task.CompletedTask;
            };
            hubConnection.Reconnected += connectionId =>
            {
                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connection reconnected for server {ServerId}. ConnectionId: {ConnectionId} ===", connection.Id, connectionId);
                return Task.CompletedTask;
            };

            Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: HubConnection created successfully ===");

            return hubConnection;
        }

        /// <summary>
        /// Saves the new status and message through a freshly scoped service, then broadcasts the
        /// saved record rather than the model that was passed in.
        /// </summary>
        private async Task UpdateConnectionStatus(ServerConnection connection, ServerConnectionApiModel connectionApiModel, string status, string message)
        {
            using var scope = _serviceScopeFactory.CreateScope();
            var serverConnectionService = scope.ServiceProvider.GetRequiredService<IServerConnectionService>();
            connectionApiModel.Status = status;
            // A case-sensitive replacement: "Failed: unexpected error" becomes "Failed: error". A
            // null message stays null.
            connectionApiModel.Message = message?.Replace("unexpected error", "error");
            var serverConnection = await serverConnectionService.UpdateConnection(connectionApiModel);

            await serverConnectionService.BroadcastUpdatedServerConnection(JsonSerializer.Serialize(serverConnection.ToApiModel()));
        }

        /// <summary>
        /// Sends this machine's name and printer list to the server. If the connection is not
        /// Connected nothing is sent and no status changes; a failed invoke marks the connection
        /// Offline.
        /// </summary>
        private async Task BroadcastPrinterDetail(HubConnection hubConnection, ServerConnection connection)
        {
            Serilog.Log.Information("=== HubConnectionWorker.BroadcastPrinterDetail: Starting printer detail broadcast to {ServerName} ===", connection.ServerName);

            using var scope = _serviceScopeFactory.CreateScope();
            var printService = scope.ServiceProvider.GetRequiredService<IPrintService>();
            var printerDetails = printService.GetPrinterDetailList();

            // PCName is the host name that HandleActiveJob later compares against each job's
            // PCName.
            string serializedMessage = JsonSerializer.Serialize(new ApiClientServer
            {
                ServerName = connection.ServerName,
                ServerUrl = connection.ServerUrl,
                PCName = Dns.GetHostName(),
                ServerDeviceDetails = printerDetails,
            });

            Serilog.Log.Information("=== HubConnectionWorker.BroadcastPrinterDetail: Sending server details via SignalR ===");

            if (hubConnection.State != HubConnectionState.Connected)
                return;

            try
            {
                await hubConnection.InvokeAsync("ReceiveServerDetail", serializedMessage);
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception.Message);
                await UpdateConnectionStatus(connection, connection.ToApiModel(), ConnectionStatus.Offline.ToString(), "Failed to connect to " + connection.ServerName + ": " + exception.Message);
            }
        }

        /// <summary>
        /// Flow for one pushed batch: deserialize, drop empty or repeated batches, keep this host's
        /// jobs, check print permission, then either report every job as an error or print them in
        /// parallel.
        /// </summary>
        private async Task HandleActiveJob(HubConnection hubConnection, string message, string requestId, ServerConnection serverConnection)
        {
            Serilog.Log.Information("=== HubConnectionWorker.HandleActiveJob: Received active job request {RequestId} ===", requestId);

            List<ApiClientJob>? activeJobList;
            try
            {
                // Only Newtonsoft JSON exceptions are caught here, so any other error from
                // deserializing leaves this method.
                activeJobList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ApiClientJob>>(message);
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                Serilog.Log.Error(ex, "HubConnectionWorker.HandleActiveJob: Failed to deserialize job message");
                return;
            }

            if (activeJobList == null || !activeJobList.Any())
            {
                Serilog.Log.Information("=== HubConnectionWorker.HandleActiveJob: Received null or empty active job list ===");
                return;
            }

            // Deduplicate: Check if we've seen this exact batch of jobs recently
            var jobIds = string.Join(",", activeJobList.Select(j => j.Id).OrderBy(x => x));
            var dedupKey = $"{requestId}_{jobIds}";
            if (_memoryCache.TryGetValue(dedupKey, out _))
            {
                Serilog.Log.Information("=== HubConnectionWorker.HandleActiveJob: Duplicate job request detected, skipping ===");
                return;
            }
            // The key is stored before processing starts, so a repeat within five minutes is
            // skipped even while the first batch is still printing or after it failed. String keys
            // never equal the int connection ids used for tokens, so the two uses of the cache do
            // not overwrite each other.
            _memoryCache.Set(dedupKey, true, new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5) // Remove after 5 minutes
            });

            Serilog.Log.Information("=== HubConnectionWorker.HandleActiveJob: Processing {JobCount} active jobs ===", activeJobList.Count);

            // FILTER: Only process jobs for THIS server
            var currentHostName = Dns.GetHostName();
            // A job is kept when either its PCName matches this host or its ServerName matches
            // this connection; both comparisons ignore case.
            var jobsForThisServer = activeJobList.Where(job =>
                job.PCName.Equals(currentHostName, StringComparison.InvariantCultureIgnoreCase) ||
                job.ServerName.Equals(serverConnection.ServerName, StringComparison.InvariantCultureIgnoreCase)
            ).ToList();

            if (!jobsForThisServer.Any())
            {
                Serilog.Log.Error("=== HubConnectionWorker.HandleActiveJob: No jobs match current server ===");
                return;
            }

            // Any exception from the check becomes a 500 failure, so a batch is never printed
            // without a successful check.
            AuthenticationResult allowStatus;
            try
            {
                allowStatus = await EnsureSecurityFeatureAllow(serverConnection);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "HubConnectionWorker.HandleActiveJob: Failed to check access to print queues");
                allowStatus = AuthenticationResult.Failure(500, "Failed to validate Aura Hub access: " + ex.Message);
            }
            if (!allowStatus.IsAuthenticated)
            {
                // Without permission nothing is printed. Each kept job is marked Error with the
                // check's message and sent back concurrently, but only if the connection is still
                // Connected.
                await Task.WhenAll(jobsForThisServer.Select(async job =>
                {
                    if (hubConnection.State == HubConnectionState.Connected)
                    {
                        job.ErrorMessage = allowStatus.ErrorMessage;
                        job.Status = JobStatusEnum.Error.ToString();

                        await hubConnection.SendAsync("ReiceveUpdatedPrintJob", JsonSerializer.Serialize(job));
                    }
                    else
                    {
                        Serilog.Log.Warning("ReiceveUpdatedPrintJob skipped: connection state is {State}", hubConnection.State);
                    }
                }));

                return;
            }

            // Parallelize processing with semaphore for concurrency control
            await Task.WhenAll(jobsForThisServer.Select(job => ProcessSinglePrintJobAsync(job, serverConnection, requestId, hubConnection)));
        }

        /// <summary>
        /// Makes an authorized GET to the print queue path on the server's API and maps the
        /// response status to an AuthenticationResult: success for 2xx, a fixed message for 403,
        /// otherwise the status code with the response body.
        /// </summary>
        private async Task<AuthenticationResult> EnsureSecurityFeatureAllow(ServerConnection connection)
        {
            // If no token is cached, jwtToken is null and the request carries the Bearer scheme
            // without a token.
            _memoryCache.TryGetValue(connection.Id, out string jwtToken);

            var useLocalAuraApi = _configuration.GetValue<bool>("AuraApi:UseLocalAuraApi", false);
            string url;

            if (Debugger.IsAttached || useLocalAuraApi)
            {
                // The fallback is the same default hub URL used in CreateHubConnectionAsync, so in
                // local mode the request path is resolved under that hub path.
                url = _configuration.GetValue<string>("AuraApi:LocalAuraApiUrl").IsNotNullNorEmpty()
                    ? _configuration.GetValue<string>("AuraApi:LocalAuraApiUrl") ?? ""
                    : ("http://localhost:5202/aurahub");
                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Using local Aura API: {Url} ===", url);
            }
            else
            {
                var baseUrl = connection.ServerUrl.Replace("/oauth", "");
                url = baseUrl.EndsWith('/')
                    ? baseUrl + "auraApi"
                    : baseUrl + "/auraApi";

                Serilog.Log.Information("=== HubConnectionWorker.CreateHubConnectionAsync: Connecting to {Url} ===", url);
            }

            // Ensure token is valid
            var hubsHttpClient = _httpClientFactory.CreateClient("AuraApi");

            // Ensure BaseAddress ends with a slash
            var baseAddress = url.TrimEnd('/') + "/";
            // The factory returns a new HttpClient on each call, so setting BaseAddress here does
            // not affect other callers.
            hubsHttpClient.BaseAddress = new Uri(baseAddress);

            // Use relative path for request URI
            var httpRequest = new HttpRequestMessage(HttpMethod.Get, EclipseApiUrl.PrintQueueUrl);
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", jwtToken);

            var hubsResponse = await hubsHttpClient.SendAsync(httpRequest);
            if (!hubsResponse.IsSuccessStatusCode)
            {
                var errorContent = await hubsResponse.Content.ReadAsStringAsync();
                // 403 returns a fixed message and skips logging. Other failures log the body and
                // fall back to a default message when the body is blank.
                if (hubsResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    return AuthenticationResult.Failure(403, "You do not have access to EshHubFeaturePrinting.READ feature. Please contact your system administrator.");
                }

                Serilog.Log.Error("Failed to send request to Hubs AuraAPI Endpoint: {Message}", errorContent, hubsResponse.StatusCode, httpRequest.RequestUri);
                return AuthenticationResult.Failure((int)hubsResponse.StatusCode, string.IsNullOrWhiteSpace(errorContent) ? "Failed to validate Aura Hub access" : errorContent);
            }

            return AuthenticationResult.Success();
        }

        /// <summary>
        /// Prints one job under a semaphore slot with a two-minute limit. It reports Processing,
        /// then Completed or Error, to the local UI, and always ends by sending the updated job to
        /// the hub.
        /// </summary>
        private async Task ProcessSinglePrintJobAsync(ApiClientJob job, ServerConnection serverConnection, string requestId, HubConnection hubConnection)
        {
            // No token is passed, so waiting for a slot is not cancelled by the timeout or by
            // shutdown.
            await _printJobSemaphore.WaitAsync();
            string? tempFilePath = null; // Track temp file for cleanup
            try
            {
                Serilog.Log.Information("=== Processing print job {JobId}: PrinterName={PrinterName}, DocumentUrl={DocumentUrl} ===", job.Id, job.ClientDeviceName, job.DocumentUrl);

                // Broadcast that we're starting to process
                await BroadcastJobStatusToUI(serverConnection.Id, job, "Processing");

                // Add timeout for print operation
                using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(2));
                // The timeout covers both PrintDocument and the RespondToServer send. If either
                // runs past two minutes, the job lands in the OperationCanceledException handler.
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var printService = scope.ServiceProvider.GetRequiredService<IPrintService>();
                    // The returned path is kept so the finally block can delete it. If
                    // PrintDocument throws, tempFilePath stays null and there is nothing to
                    // delete.
                    tempFilePath = await printService.PrintDocument(job, serverConnection, cts.Token); // Pass token and capture temp file

                    // Send response to server (check connection state first)
                    if (hubConnection.State == HubConnectionState.Connected)
                    {
                        await hubConnection.SendAsync("RespondToServer", requestId, $"Job {job.Id} completed successfully", cts.Token);
                    }
                    else
                    {
                        Serilog.Log.Warning("RespondToServer skipped: connection state is {State}", hubConnection.State);
                    }
                }

                // Update job status AFTER successful printing
                job.Status = JobStatusEnum.Completed.ToString();
                // ServerUrl is filled in only on success, so only completed jobs carry it back to
                // the hub.
                job.ServerUrl = serverConnection.ServerUrl;

                Serilog.Log.Information("=== Print job {JobId} completed successfully ===", job.Id);

                // Broadcast success status
                await BroadcastJobStatusToUI(serverConnection.Id, job, JobStatusEnum.Completed.ToString());
            }
            catch (OperationCanceledException)
            {
                // The hub gets a generic ErrorMessage on the job, while the local UI gets the
                // timeout text.
                Serilog.Log.Error("HubConnectionWorker.HandleActiveJob: Print job {JobId} timed out", job.Id);
                job.Status = JobStatusEnum.Error.ToString();
                job.ErrorMessage = "SmartHub Connection Error!";
                await BroadcastJobStatusToUI(serverConnection.Id, job, JobStatusEnum.Error.ToString(), "Print job timed out after 2 minutes");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "HubConnectionWorker.HandleActiveJob: Print job {JobId} failed", job.Id);
                // job.ErrorMessage keeps the raw exception text for the hub; the mapped message
                // below is sent only to the local UI.
                job.Status = JobStatusEnum.Error.ToString();
                job.ErrorMessage = ex.Message;

                // Categorize the error for better user feedback
                string userFriendlyMessage = ex switch
                {
                    HttpRequestException => "Failed to download document",
                    FileNotFoundException => "Printer or document not found",
                    UnauthorizedAccessException => "Access denied to printer",
                    _ => $"Print failed: {ex.Message}"
                };

                // Broadcast failure status
                await BroadcastJobStatusToUI(serverConnection.Id, job, JobStatusEnum.Error.ToString(), userFriendlyMessage);
            }
            finally
            {
                // Runs on every outcome. ProcessedDate uses local time, while the UI timestamps
                // use UTC. The slot is released before file cleanup and the hub send, so a waiting
                // job can start sooner.
                job.ProcessedDate = DateTime.Now;

                // Release semaphore at the earliest safe point
                _printJobSemaphore.Release();

                // Clean up temp file
                if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                        Serilog.Log.Information("Cleaned up temporary file: {FilePath}", tempFilePath);
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Warning(ex, "Failed to delete temporary file: {FilePath}", tempFilePath);
                    }
                }
            }

            // Defensive: Check connection before sending updated job
            try
            {
                // This send runs after the slot is released, whatever the outcome, and carries the
                // final Status, ProcessedDate and any ErrorMessage. A failed send is only logged.
                if (hubConnection.State == HubConnectionState.Connected)
                {
                    await hubConnection.SendAsync("ReiceveUpdatedPrintJob", JsonSerializer.Serialize(job));
                }
                else
                {
                    Serilog.Log.Warning("ReiceveUpdatedPrintJob skipped: connection state is {State}", hubConnection.State);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Failed to send job update for job {JobId}", job.Id);
            }
        }

        /// <summary>
        /// Sends one job event to the local UI through IServerConnectionService. Null printer names
        /// become "Unknown" and null URLs become empty. Every error is swallowed, so callers in the
        /// print path never see one.
        /// </summary>
        private async Task BroadcastJobStatusToUI(int serverConnectionId, ApiClientJob job, string status, string? errorMessage = null)
        {
            try
            {
                using var scope = _serviceScopeFactory.CreateScope();
                var serverConnectionService = scope.ServiceProvider.GetRequiredService<IServerConnectionService>();

                var jobUpdateModel = new JobUpdateModel
                {
                    ServerConnectionId = serverConnectionId,
                    JobId = job.Id.ToString(),
                    PrinterName = job.ClientDeviceName ?? "Unknown",
                    DocumentUrl = job.DocumentUrl ?? string.Empty,
                    Status = status,
                    Timestamp = DateTime.UtcNow,
                    ErrorMessage = errorMessage
                };

                await serverConnectionService.BroadcastJobUpdate(JsonSerializer.Serialize(jobUpdateModel));
            }
            catch
            {
                // Swallow errors to not break print flow
            }
        }

        /// <summary>
        /// Any non-null message is read as an ErrorResponse. A Total above zero sets Offline with
        /// the first error's title. A null message, a null result or a Total of zero sets Online
        /// and clears the message. Exceptions from deserializing are not caught here.
        /// </summary>
        private async Task HandleServerConnectionMessage(HubConnection hubConnection, string? message, ServerConnection serverConnection)
        {
            Serilog.Log.Information("=== HubConnectionWorker.HandleServerConnectionMessage: Processing server connection message ===");
            using var scope = _serviceScopeFactory.CreateScope();
            var serverConnectionService = scope.ServiceProvider.GetRequiredService<IServerConnectionService>();
            var serverConnectionApiModel = serverConnection.ToApiModel();

            // Check if this is an error response (null value or ErrorResponse type)
            if (message != null)
            {
                var errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BRIRITOR.Eclipse.Shared.Exceptions.ErrorResponse>(message);
                if (errorResponse != null && errorResponse.Total > 0)
                {
                    Serilog.Log.Information("=== HubConnectionWorker.HandleServerConnectionMessage: Error message when creating server connection: {ErrorMessage} ===", message);

                    serverConnectionApiModel.Status = ConnectionStatus.Offline.ToString();
                    serverConnectionApiModel.Message = errorResponse?.Errors?.FirstOrDefault()?.MessageTitle;
                    var updatedServerConnection = await serverConnectionService.UpdateConnection(serverConnectionApiModel);

                    await serverConnectionService.BroadcastUpdatedServerConnection(JsonSerializer.Serialize(updatedServerConnection.ToApiModel()));
                    return;
                }
            }

            Serilog.Log.Information("=== HubConnectionWorker.HandleServerConnectionMessage: Server connection successful, setting status to Online ===");

            serverConnectionApiModel.Status = ConnectionStatus.Online.ToString();
            serverConnectionApiModel.Message = null;
            var updatedConnection = await serverConnectionService.UpdateConnection(serverConnectionApiModel);

            await serverConnectionService.BroadcastUpdatedServerConnection(JsonSerializer.Serialize(updatedConnection.ToApiModel()));
        }

        /// <summary>
        /// Asks the server to delete this connection when a live connection exists for it. Returns
        /// true when the JSON deserializes and there is either no live connection or the invoke
        /// succeeds. On a failed invoke the status is set to Online with the error text and false
        /// is returned. _connections is not changed here; the monitor loop drops the entry once the
        /// store no longer lists the id.
        /// </summary>
        public async Task<bool> DeleteServerConnection(string message)
        {
            Serilog.Log.Information("=== HubConnectionWorker.DeleteServerConnection: Starting server connection deletion ===");

            var serverConnection = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerConnection>(message);

            if (serverConnection != null)
            {
                if (_connections.TryGetValue(serverConnection.Id, out var currentHubConnection) && currentHubConnection.State == HubConnectionState.Connected)
                {
                    try
                    {
                        await currentHubConnection.InvokeAsync("DeleteServerConnection", JsonSerializer.Serialize(serverConnection));
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, "Invoke DeleteServerConnection failed for server ID: {ServerId}", serverConnection.Id);
                        await UpdateConnectionStatus(serverConnection, serverConnection.ToApiModel(), ConnectionStatus.Online.ToString(), ex.Message);

                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an id already held in _connections is rebuilt. Otherwise nothing happens, and the
        /// monitor loop's next connect reads the new token from the cache.
        /// </summary>
        public async Task RefreshConnectionWithNewTokenAsync(int serverConnectionId)
        {
            Serilog.Log.Information("Token updated in cache. Refreshing connection for server ID: {ServerConnectionId}", serverConnectionId);

            // Stop the current connection
            if (_connections.TryGetValue(serverConnectionId, out var existingConnection))
            {
                try
                {
                    if (existingConnection.State != HubConnectionState.Disconnected)
                    {
                        Serilog.Log.Information("Stopping existing connection for server ID: {ServerConnectionId}", serverConnectionId);
                        await existingConnection.StopAsync();
                    }
                    await existingConnection.DisposeAsync();
                    // The entry is removed before the new connection is built. If the rebuild
                    // below fails, no key remains and the next monitor pass reconnects through
                    // ConnectToServerAsync with its retries.
                    _connections.TryRemove(serverConnectionId, out _);

                    using var scope = _serviceScopeFactory.CreateScope();
                    var serverConnectionService = scope.ServiceProvider.GetRequiredService<IServerConnectionService>();
                    var serverConnection = await serverConnectionService.GetConnectionByIdAsync(serverConnectionId);
                    if (serverConnection != null)
                    {
                        Serilog.Log.Information("Creating new connection with updated token for server ID: {ServerConnectionId}", serverConnectionId);
                        // This path makes a single attempt without RetryConnectionAsync and uses
                        // CancellationToken.None, so host shutdown does not cancel it.
                        var newConnection = await CreateHubConnectionAsync(serverConnection, CancellationToken.None);

                        newConnection.On<string, string>("ReceiveActiveJob", (requestId, message) =>
                        {
                            Serilog.Log.Information("=== HubConnectionWorker: Received 'ReceiveActiveJob' message. RequestId: {RequestId}, Message: {Message} ===", requestId, message);
                            HandleActiveJob(newConnection, message, requestId, serverConnection);
                        });

                        newConnection.On<string>("RecieveConnectionInfo", (message) =>
                        {
                            HandleServerConnectionMessage(newConnection, message, serverConnection);
                        });

                        await newConnection.StartAsync(CancellationToken.None);

                        // The new connection takes the key only after it starts, the same rule
                        // ConnectToServerAsync follows.
                        _connections[serverConnectionId] = newConnection;

                        // Broadcast client printer detail
                        await BroadcastPrinterDetail(newConnection, serverConnection);

                        Serilog.Log.Information("Connection refreshed with new token for server ID: {ServerConnectionId}", serverConnectionId);
                    }
                    else
                    {
                        Serilog.Log.Error("Server connection with ID {ServerConnectionId} not found", serverConnectionId);
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, "Error refreshing connection with new token for server ID: {ServerConnectionId}", serverConnectionId);
                }
            }
            else
            {
                Serilog.Log.Information("No active connection found for server ID: {ServerConnectionId}", serverConnectionId);
            }
        }

        /// <summary>
        /// Never returns null, so automatic reconnect keeps going. The waits are 0, 2, 5, 10 and 30
        /// seconds for the first five retries, then 60 seconds for every later one. Example:
        /// PreviousRetryCount 6 gives 60 seconds.
        /// </summary>
        private class UnlimitedRetryPolicy : IRetryPolicy
        {
            public TimeSpan? NextRetryDelay(RetryContext retryContext)
            {
                // SignalR will handle this automatically with an unlimited retry
                // The retry policy will continue until the HubConnection is disposed
                // Adjust the delay as needed (in this example, we use exponential backoff with a maximum delay)
                var delay = retryContext.PreviousRetryCount switch
                {
                    0 => TimeSpan.Zero,
                    1 => TimeSpan.FromSeconds(2),
                    2 => TimeSpan.FromSeconds(5),
                    3 => TimeSpan.FromSeconds(10),
                    4 => TimeSpan.FromSeconds(30),
                    5 => TimeSpan.FromSeconds(60),
                    _ => TimeSpan.FromSeconds(60)
                };

                // PreviousRetryCount starts at zero, so one is added to log the attempt number
                // counting from one.
                Serilog.Log.Information("SignalR AutoReconnect: Retry attempt {RetryCount}, next retry in {Delay}s", retryContext.PreviousRetryCount + 1, delay.TotalSeconds);

                return delay;
            }
        }
    }
}
