using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using BRIRITOR.Eclipse.Shared.Model;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Server;
using BRIRITOR.Eclipse.SmartHub.Server.Filters;
using BRIRITOR.Eclipse.SmartHub.Server.Services;
using BRIRITOR.Eclipse.SmartHub.Server.Workers;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Quartz;
using Xunit;

namespace SmartHub.Tests;

/// <summary>
/// The Server's jobs through BlazorConnectionHub, HubConnectionWorker and the services as Program joins them,
/// against the Aura stand-in.
/// </summary>
[Collection(SmartHubCollection.Name)]
public class ServerJobTests(SmartHubFixture fixture)
{
    [Fact]
    public async Task SignIn_then_callback_saves_the_connection_and_token_and_schedules_the_refresh()
    {
        await using var hub = await fixture.ConnectHubAsync();

        // Not authenticate-only, so the sign-in saves a connection and token, which the asserts
        // below read back.
        var (authUrl, callback) = await fixture.SignInAsync(hub, isAuthenticateOnly: false);

        Assert.StartsWith(fixture.AuraUrl + "oauth/authorize?", authUrl.AuthUrl);
        Assert.Contains("code_challenge_method=S256", authUrl.AuthUrl);
        Assert.Contains("state=" + authUrl.State, authUrl.AuthUrl);
        Assert.True(callback.Value, callback.ErrorMessage); // the stand-in checked the PKCE verifier
        Assert.True((await hub.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", authUrl.State)).IsAuthenticated);

        // The saved row must be Authenticated with a refresh token, an access token cached under
        // the connection Id, and a Quartz job named TokenRefreshJob-{Id}.
        var saved = await fixture.SavedConnectionAsync();
        Assert.Equal(ConnectionStatus.Authenticated.ToString(), saved.Status);
        Assert.False(string.IsNullOrEmpty(saved.AuthToken?.RefreshToken));
        Assert.True(fixture.Server.Services.GetRequiredService<IMemoryCache>().TryGetValue(saved.Id, out string? _));
        var scheduler = await fixture.Server.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        Assert.True(await scheduler.CheckExists(new JobKey($"TokenRefreshJob-{saved.Id}")));
    }

    [Fact]
    public async Task SignIn_with_a_url_that_is_not_a_valid_http_url_returns_the_validation_message()
    {
        await using var hub = await fixture.ConnectHubAsync();

        // A URL with a space fails validation, so no AuthUrlPipe comes back, only the message.
        var result = await hub.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync",
            new ServerConnectionApiModel { ServerUrl = "aura server.example" }, true);

        Assert.Null(result.Value);
        Assert.Contains("must be a valid HTTP or HTTPS URL", result.ErrorMessage);
    }

    [Fact]
    public async Task Authenticate_only_checks_hub_access_and_reports_a_403_as_a_permission_error()
    {
        await using var hub = await fixture.ConnectHubAsync();

        var (allowed, allowedCallback) = await fixture.SignInAsync(hub, isAuthenticateOnly: true);
        Assert.True(allowedCallback.Value);
        Assert.True((await hub.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", allowed.State)).IsAuthenticated);

        fixture.RefuseAccess(true);
        try
        {
            var (refused, refusedCallback) = await fixture.SignInAsync(hub, isAuthenticateOnly: true);
            Assert.False(refusedCallback.Value);
            var result = await hub.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", refused.State);
            Assert.False(result.IsAuthenticated);
            Assert.Equal(403, result.StatusCode);
            Assert.StartsWith("Permission error: ", result.ErrorMessage);
            Assert.Contains("You do not have access to Aura Hub", result.ErrorMessage);
        }
        finally
        {
            fixture.RefuseAccess(false);
        }
    }

    [Fact]
    public async Task Logout_forgets_the_sign_in_state()
    {
        await using var hub = await fixture.ConnectHubAsync();
        var (authUrl, _) = await fixture.SignInAsync(hub, isAuthenticateOnly: true);

        // After Logout the state reads as not authenticated with no error message, unlike the
        // refused case, where ErrorMessage is set.
        Assert.True(await hub.InvokeAsync<bool>("Logout", authUrl.State));

        var result = await hub.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", authUrl.State);
        Assert.False(result.IsAuthenticated);
        Assert.Null(result.ErrorMessage);
    }

    [Fact]
    public async Task The_worker_connects_a_saved_connection_reports_the_printers_and_turns_online()
    {
        var saved = await ConnectedServerAsync();

        Assert.Equal(ConnectionStatus.Online.ToString(), saved.Status);
        var reported = Assert.Single(fixture.AuraState.SmartHubs.Values, s => s.ServerUrl == fixture.AuraUrl);
        Assert.Equal(System.Net.Dns.GetHostName(), reported.PCName);
        Assert.Contains(reported.Printers, p => p.ClientDeviceName == SmartHubFixture.Printer);
    }

    [Fact]
    public async Task A_print_job_lands_in_the_printer_folder_and_is_reported_completed()
    {
        await ConnectedServerAsync();
        // The printer is the folder the fixture created; the printed PDF is expected to appear
        // there byte for byte.
        var pdf = await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "sample.pdf"));
        var printerFolder = Path.Combine(fixture.PrintersRoot, SmartHubFixture.Printer);

        var jobId = await SendJobAsync(pdf);

        var update = await JobUpdateAsync(jobId);
        Assert.Equal("Completed", update.GetProperty("Status").GetString());
        Assert.Contains(Directory.GetFiles(printerFolder, "*.pdf"), file => File.ReadAllBytes(file).SequenceEqual(pdf));
    }

    [Fact]
    public async Task A_print_job_prints_from_its_tray_in_its_orientation_and_auto_size()
    {
        var saved = await ConnectedServerAsync();
        var printerFolder = Path.Combine(fixture.PrintersRoot, SmartHubFixture.Printer);
        // Two tray folders give two paper sources in name order (Tray1, Tray2), so
        // PaperSourceIndex 1 selects Tray2.
        Directory.CreateDirectory(Path.Combine(printerFolder, "Tray1"));
        Directory.CreateDirectory(Path.Combine(printerFolder, "Tray2"));
        var documentId = Guid.NewGuid().ToString("N");
        fixture.AuraState.Documents[documentId] = await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "sample.pdf"));
        var job = new ApiClientJob
        {
            Id = -1, ClientDeviceName = SmartHubFixture.Printer, DocumentUrl = fixture.AuraUrl + "documents/" + documentId,
            PaperSourceIndex = 1, Orientation = 2, IsAutoSizePdf = true,
        };

        // PrintDocument is called directly with Id -1, outside the hub, so no job update is
        // awaited; Orientation 2 must give Landscape and IsAutoSizePdf AutoResize.
        await fixture.Scoped(s => s.GetRequiredService<IPrintService>().PrintDocument(job, saved));

        // Earlier tests leave settings files in the same folder, so the newest by write time is
        // taken as this job's.
        var settingsFile = Directory.GetFiles(printerFolder, "*.json").OrderBy(File.GetLastWriteTimeUtc).Last();
        using var settings = JsonDocument.Parse(await File.ReadAllTextAsync(settingsFile));
        Assert.Equal("Tray2", settings.RootElement.GetProperty("PaperSource").GetString());
        Assert.True(settings.RootElement.GetProperty("Landscape").GetBoolean());
        Assert.True(settings.RootElement.GetProperty("AutoResize").GetBoolean());
    }

    [Fact]
    public async Task A_print_job_whose_access_check_fails_to_connect_is_reported_as_an_error()
    {
        await ConnectedServerAsync();
        var pdf = await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "sample.pdf"));
        // The access check now dials a closed loopback port; the failed job must still come back
        // as an Error update.
        UseUnreachableAuraApi(true);
        try
        {
            var update = await JobUpdateAsync(await SendJobAsync(pdf));

            Assert.Equal("Error", update.GetProperty("Status").GetString());
            Assert.Contains("Failed to validate Aura Hub access", update.GetProperty("ErrorMessage").GetString());
        }
        finally
        {
            UseUnreachableAuraApi(false);
        }
    }

    [Fact]
    public async Task A_print_job_refused_by_print_queues_is_reported_as_an_error()
    {
        await ConnectedServerAsync();
        var pdf = await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "sample.pdf"));
        fixture.RefuseAccess(true);
        try
        {
            var update = await JobUpdateAsync(await SendJobAsync(pdf));

            Assert.Equal("Error", update.GetProperty("Status").GetString());
            Assert.Contains("EshHubFeaturePrinting.READ", update.GetProperty("ErrorMessage").GetString());
        }
        finally
        {
            fixture.RefuseAccess(false);
        }
    }

    [Fact]
    public async Task Token_refresh_stores_and_caches_the_new_token_and_reconnects_with_it()
    {
        var saved = await ConnectedServerAsync();
        var cache = fixture.Server.Services.GetRequiredService<IMemoryCache>();
        // The old access token and the ids of hubs connected now are kept, to tell the new token
        // and the reconnection apart from them.
        var oldAccessToken = cache.Get<string>(saved.Id);
        var connectedBefore = fixture.AuraState.SmartHubs.Keys.ToHashSet();

        // Called outside the scheduler: it must return a new access token, cache it under the
        // connection Id and store a new refresh token in the row.
        var newAccessToken = await fixture.Scoped(s => s.GetRequiredService<ITokenSchedulerService>().RefreshTokenAsync(saved.Id));

        Assert.NotNull(newAccessToken);
        Assert.NotEqual(oldAccessToken, newAccessToken);
        Assert.Equal(newAccessToken, cache.Get<string>(saved.Id));
        Assert.NotEqual(saved.AuthToken!.RefreshToken, (await fixture.SavedConnectionAsync()).AuthToken!.RefreshToken);
        // the next refresh: 3 minutes before the new token (an hour) expires
        var scheduler = await fixture.Server.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        var nextRefresh = (await scheduler.GetTrigger(new TriggerKey($"TokenRefreshTrigger-{saved.Id}")))!.GetNextFireTimeUtc();
        // An hour's token less 3 minutes gives 57 minutes from issue; the lower bound of 55 leaves
        // slack for the time the test has taken since.
        Assert.InRange(nextRefresh!.Value, DateTimeOffset.UtcNow.AddMinutes(55), DateTimeOffset.UtcNow.AddMinutes(57));
        // the worker reconnects with the new token: the stand-in sees the printers reported again on a new connection
        await SmartHubFixture.WaitUntilAsync(() => Task.FromResult(
            fixture.AuraState.SmartHubs.Any(s => s.Value.ServerUrl == fixture.AuraUrl && !connectedBefore.Contains(s.Key))), "the worker reconnects");

        // a refresh token the server does not know: nothing is stored
        fixture.AuraState.RefreshTokens.Clear();
        Assert.Null(await fixture.Scoped(s => s.GetRequiredService<ITokenSchedulerService>().RefreshTokenAsync(saved.Id)));
        Assert.Equal(newAccessToken, cache.Get<string>(saved.Id));
    }

    [Fact]
    public async Task A_refresh_that_cannot_reconnect_leaves_the_server_to_the_monitoring_loop()
    {
        var saved = await ConnectedServerAsync();
        var worker = fixture.Server.Services.GetRequiredService<HubConnectionWorker>();
        UseUnreachableAuraApi(true);
        try
        {
            // With the API unreachable, reconnecting fails; the worker must not keep a connection
            // for this Id afterwards.
            await worker.RefreshConnectionWithNewTokenAsync(saved.Id);
        }
        finally
        {
            UseUnreachableAuraApi(false);
        }

        // the loop connects the servers that the worker holds no connection for
        var connections = (ConcurrentDictionary<int, HubConnection>)typeof(HubConnectionWorker)
            .GetField("_connections", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(worker)!;
        // The worker's private _connections is read by reflection, keyed by connection Id, so the
        // field's name and type must stay as cast above.
        Assert.False(connections.ContainsKey(saved.Id));
    }

    [Fact]
    public async Task Sync_connects_and_takes_the_company_from_userinfo()
    {
        await using var hub = await fixture.ConnectHubAsync();
        await fixture.SignInAsync(hub, isAuthenticateOnly: false);
        var saved = await fixture.SavedConnectionAsync();

        await hub.InvokeAsync("ReceiveServerConnection", RowJson(saved));

        var synced = await fixture.SavedConnectionAsync();
        Assert.Equal("Test_Dealer", synced.Company);
        Assert.Contains(synced.Status, new[] { ConnectionStatus.Connected.ToString(), ConnectionStatus.Online.ToString() });
    }

    [Fact]
    public async Task Delete_tells_the_aura_server_and_removes_the_refresh_job()
    {
        await using var hub = await fixture.ConnectHubAsync();
        var saved = await ConnectedServerAsync();
        Assert.True(await hub.InvokeAsync<bool>("DeleteServerConnection", RowJson(saved)));
        Assert.True(await hub.InvokeAsync<bool>("DeleteRefreshTokenJob", saved.Id));

        Assert.Contains(fixture.AuraState.Received, r => r.Kind == "DeleteServerConnection" && r.Message!.Contains(fixture.AuraUrl));
        var scheduler = await fixture.Server.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
        Assert.False(await scheduler.CheckExists(new JobKey($"TokenRefreshJob-{saved.Id}")));
        // a server with no live connection can be deleted too
        Assert.True(await hub.InvokeAsync<bool>("DeleteServerConnection", RowJson(new ServerConnection { Id = -1, ServerUrl = "http://offline.example/" })));
    }

    [Fact]
    public async Task The_exception_filter_marks_the_connection_of_a_SmartHubException_failed()
    {
        await using var hub = await fixture.ConnectHubAsync();
        await fixture.SignInAsync(hub, isAuthenticateOnly: false);
        var saved = await fixture.SavedConnectionAsync();

        // The filter is built from a Server scope and called directly with a null invocation
        // context and a delegate that throws; it must return null and mark that connection Failed
        // with the exception's message.
        var result = await fixture.Scoped(s => ActivatorUtilities.CreateInstance<GlobalExceptionHubFilter>(s)
            .InvokeMethodAsync(null!, _ => throw new SmartHubException(saved.Id, "Aura refused the call")).AsTask());

        Assert.Null(result);
        var failed = await fixture.SavedConnectionAsync();
        Assert.Equal((ConnectionStatus.Failed.ToString(), "Aura refused the call"), (failed.Status, failed.Message));
    }

    /// <summary>Signs in and has the worker connect the saved connection; waits until it is Online.</summary>
    private async Task<ServerConnection> ConnectedServerAsync()
    {
        // The hub connection is disposed once the callback has saved the row; the worker does the
        // rest.
        await using (var hub = await fixture.ConnectHubAsync())
            await fixture.SignInAsync(hub, isAuthenticateOnly: false);
        var worker = fixture.Server.Services.GetRequiredService<HubConnectionWorker>();
        // ConnectToServerAsync must return a connection, but Online is set asynchronously, hence
        // the wait before reading the row again.
        Assert.NotNull(await worker.ConnectToServerAsync(await fixture.SavedConnectionAsync(), CancellationToken.None));
        await SmartHubFixture.WaitUntilAsync(async () => (await fixture.SavedConnectionAsync()).Status == ConnectionStatus.Online.ToString(), "the connection is Online");
        return await fixture.SavedConnectionAsync();
    }

    /// <summary>Points the worker's Aura API calls (hub and access check) at a loopback port that nothing listens on.</summary>
    private void UseUnreachableAuraApi(bool use)
    {
        // Port 0 makes the OS pick a free port; stopping the listener at once leaves that port
        // with nothing listening on it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Written into the Server's live configuration, which the worker reads on its next call;
        // false clears the URL again.
        var configuration = fixture.Server.Services.GetRequiredService<IConfiguration>();
        configuration["AuraApi:UseLocalAuraApi"] = use.ToString();
        configuration["AuraApi:LocalAuraApiUrl"] = use ? $"http://127.0.0.1:{closedPort}/" : null;
    }

    /// <summary>A server connection row as JSON, as the UI sends it to the hub.</summary>
    private static string RowJson(ServerConnection row) => JsonSerializer.Serialize(new ServerConnection
    {
        Id = row.Id, ServerName = row.ServerName, ServerUrl = row.ServerUrl, Status = row.Status, Company = row.Company
    });

    private async Task<int> SendJobAsync(byte[] pdf)
    {
        using var http = new HttpClient { BaseAddress = new Uri(fixture.AuraUrl) };
        var content = new ByteArrayContent(pdf);
        content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
        var response = await http.PostAsync($"jobs?printer={SmartHubFixture.Printer}", content);
        response.EnsureSuccessStatusCode();
        using var jobs = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        return jobs.RootElement[0].GetProperty("id").GetInt32();
    }

    private async Task<JsonElement> JobUpdateAsync(int jobId)
    {
        JsonElement? update = null;
        await SmartHubFixture.WaitUntilAsync(() =>
        {
            // Every poll parses all received messages again; the cast to a nullable lets
            // FirstOrDefault give null when nothing matches.
            update = fixture.AuraState.Received
                .Where(r => r.Kind == "ReiceveUpdatedPrintJob")
                .Select(r => JsonDocument.Parse(r.Message!).RootElement)
                .Cast<JsonElement?>()
                .FirstOrDefault(j => j!.Value.GetProperty("Id").GetInt32() == jobId);
            return Task.FromResult(update is not null);
        }, $"job {jobId} is reported back");
        return update!.Value;
    }
}
