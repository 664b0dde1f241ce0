using AuraServer;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.Server.Hubs;
using BRIRITOR.Eclipse.SmartHub.UI.Data;
using BRIRITOR.Eclipse.SmartHub.UI.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartHub.Tests;

/// <summary>
/// Test classes marked [Collection(Name)] receive this one SmartHubFixture instance.
/// </summary>
[CollectionDefinition(Name)]
public class SmartHubCollection : ICollectionFixture<SmartHubFixture>
{
    public const string Name = "SmartHub";
}

/// <summary>
/// The Server program (in a test host), the Aura stand-in on a free loopback port, and a printer folder.
/// </summary>
public sealed class SmartHubFixture : IAsyncLifetime
{
    /// <summary>
    /// Created as a folder at start; tests send jobs to this printer name and look for output in
    /// its folder.
    /// </summary>
    public const string Printer = "OfficeLaser";

    public WebApplication Aura { get; private set; } = null!;
    public AuraState AuraState => Aura.Services.GetRequiredService<AuraState>();
    public string AuraUrl { get; private set; } = null!;
    /// <summary>The Server, on Kestrel at http://localhost:6758, where the UI's SignalRService dials.</summary>
    public WebApplicationFactory<BlazorConnectionHub> Server { get; } = new();

    /// <summary>The UI, on Kestrel: its free port (appPort.txt) and the named pipe.</summary>
    public WebApplicationFactory<BlazorService> Ui { get; } = new();
    /// <summary>
    /// A fresh folder for each run under the temp folder, deleted on dispose.
    /// </summary>
    public string PrintersRoot { get; } = Path.Combine(Path.GetTempPath(), "SmartHubTestPrinters-" + Guid.NewGuid().ToString("N"));

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(Path.Combine(PrintersRoot, Printer));
        Environment.SetEnvironmentVariable("SMARTHUB_PRINTERS", PrintersRoot);
        // Port 0 binds a free port; the company name is what the sync test expects to be taken
        // from userinfo.
        Aura = AuraStandIn.Create(["--urls", "http://127.0.0.1:0", "--Aura:CompanyName=Test_Dealer"]);
        await Aura.StartAsync();
        // The single bound URL plus a slash: the form saved rows are matched by and relative paths
        // are appended to.
        AuraUrl = Aura.Urls.Single() + "/";
        // Kestrel gives real sockets, needed because SignalRService dials the Server by address
        // rather than through the factory's client.
        Server.UseKestrel();
        Server.StartServer();
        Ui.UseKestrel();
        Ui.StartServer();
    }

    public async Task DisposeAsync()
    {
        // This run's connection rows are deleted while the Server is still up, so the database
        // does not keep them.
        using (var scope = Server.Services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            await context.ServerConnections.Where(s => s.ServerUrl == AuraUrl).ExecuteDeleteAsync();
        }
        await Ui.DisposeAsync();
        await Server.DisposeAsync();
        await Aura.DisposeAsync();
        Directory.Delete(PrintersRoot, true);
    }

    public void RefuseAccess(bool refuse) => Aura.Configuration["Aura:RefuseAccess"] = refuse.ToString();

    /// <summary>The UI's client of BlazorConnectionHub.</summary>
    public async Task<HubConnection> ConnectHubAsync()
    {
        // A new SignalRService each call, so each caller gets its own hub connection, opened as
        // the UI opens it.
        var signalRService = new SignalRService();
        await signalRService.StartAsync();
        return signalRService.HubConnection;
    }

    /// <summary>SignInAsync, then the callback.</summary>
    public async Task<(AuthUrlPipe AuthUrl, EclipseResult<bool> Callback)> SignInAsync(HubConnection hub, bool isAuthenticateOnly, string serverName = "Test Aura")
    {
        // The helper goes straight on to the callback with the returned URL, so a sign-in expected
        // to fail is invoked directly instead.
        var signIn = await hub.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync",
            new ServerConnectionApiModel { ServerUrl = AuraUrl, ServerName = serverName }, isAuthenticateOnly);
        return (signIn.Value!, await CallBackAsync(hub, signIn.Value!.AuthUrl));
    }

    /// <summary>The browser at the Aura authorize page, then the callback as the UI's URI-scheme handler sends it.</summary>
    public static async Task<EclipseResult<bool>> CallBackAsync(HubConnection hub, string authUrl)
    {
        // The redirect's query (code and state) is encrypted with the named pipe key, as the UI's
        // URI-scheme handler does, before HandleAuthenticationAsync receives it.
        var query = new Uri(await AuthorizeAsync(authUrl)).Query.TrimStart('?');
        var encrypted = EncryptionService.EncryptResourceObjectId(query, AppProtection.GetNamedPipeKey());
        return await hub.InvokeAsync<EclipseResult<bool>>("HandleAuthenticationAsync", encrypted);
    }

    /// <summary>The browser at the Aura authorize page: the callback URL it is sent on to.</summary>
    public static async Task<string> AuthorizeAsync(string authUrl)
    {
        // Redirects are not followed, so the Location header, the callback URL, can be read
        // instead of fetched.
        using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        return (await browser.GetAsync(authUrl)).Headers.Location!.ToString();
    }

    public async Task<ServerConnection> SavedConnectionAsync()
    {
        using var scope = Server.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        return await context.ServerConnections.AsNoTracking().Include(s => s.AuthToken).SingleAsync(s => s.ServerUrl == AuraUrl);
    }

    public T Scoped<T>(Func<IServiceProvider, T> use)
    {
        // The scope is disposed as soon as use returns.
        using var scope = Server.Services.CreateScope();
        return use(scope.ServiceProvider);
    }

    public static async Task WaitUntilAsync(Func<Task<bool>> condition, string what)
    {
        // Up to 100 checks 100 ms apart, about 10 seconds, before the test fails naming what it
        // waited for.
        for (var i = 0; i < 100; i++)
        {
            if (await condition())
                return;
            await Task.Delay(100);
        }
        Assert.Fail("Timed out waiting until " + what);
    }
}
