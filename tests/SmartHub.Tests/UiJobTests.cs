/*
 * Drives the UI's pages with bUnit against the live Server that the shared fixture starts,
 * covering sign-in, the server list, editing, syncing, deleting, logout, access denied and the
 * OAuth callback. The constructor fills the test container from the UI's own ConfigureServices, so
 * the pages run with the UI's real services. Most tests sign a server in through the fixture's
 * hub, render a page, wait for its hub connection, and then act on elements inside InvokeAsync
 * because the pages re-render while work finishes. Results are read from the recorded JS interop
 * calls, the NavigationManager, the rendered markup and the Server's database.
 */
using System.Net;
using System.Text.RegularExpressions;
using Bunit;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.UI;
using BRIRITOR.Eclipse.SmartHub.UI.Pages;
using BRIRITOR.Eclipse.SmartHub.UI.Services;
using BRIRITOR.Eclipse.SmartHub.UI.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;

namespace SmartHub.Tests;

/// <summary>
/// The UI's jobs through its pages and services as Program joins them (ConfigureServices), against the running Server.
/// </summary>
[Collection(SmartHubCollection.Name)]
public sealed class UiJobTests : BunitContext, IAsyncLifetime
{
    // servers saved by hand that don't answer hold the Server's hub about 12 s each when the list syncs them
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);
    /// <summary>
    /// Shared by the whole collection; it supplies the server's URL, hub connections, scoped
    /// services and the saved connection.
    /// </summary>
    private readonly SmartHubFixture _fixture;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own bUnit context and
    /// service container.
    /// </summary>
    public UiJobTests(SmartHubFixture fixture)
    {
        _fixture = fixture;
        // An empty configuration, so services that ask for IConfiguration can be resolved.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        // the UI's own services as ConfigureServices registers them; the hosting of the pages is bUnit's
        var ui = new ServiceCollection();
        // The UI's registrations are collected in a separate collection so they can be filtered
        // before they are copied in.
        ui.ConfigureServices();
        // ASP.NET Core types are skipped because bUnit supplies the hosting, and TryAdd leaves any
        // service already registered in the context as it is.
        foreach (var service in ui.Where(d => !d.ServiceType.Namespace!.StartsWith("Microsoft.AspNetCore")))
            Services.TryAdd(service);
        // Added after the UI's services, so as the last registration it is the one resolved for
        // AuthenticationStateProvider.
        Services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
        Services.AddAuthorizationCore();
        // Loose mode lets unset calls such as openInCurrentTab succeed and still be recorded,
        // which OpenedUrl reads.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The matcher accepts every eval call, so cookie writes also get this result and stay in
        // Invocations for the Login test to inspect.
        JSInterop.Setup<string>("eval", _ => true).SetResult(string.Empty); // no cookies yet
    }

    public Task InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// Routes xUnit's async teardown to the context's own DisposeAsync.
    /// </summary>
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    /// <summary>
    /// Returns the last URL passed to openInCurrentTab, or null when none has been opened or the
    /// argument is not a string.
    /// </summary>
    private string? OpenedUrl() =>
        JSInterop.Invocations.Where(i => i.Identifier == "openInCurrentTab").Select(i => i.Arguments[0] as string).LastOrDefault();

    [Fact]
    public async Task Login_sends_nothing_without_a_url_shows_a_bad_url_and_opens_the_authorize_page_of_a_good_one()
    {
        var login = Render<Login>();
        // Submitting before the hub connects would test the page before it has loaded.
        WaitForHub(login);

        // the page re-renders when its sign-in check and its handlers end: find and act at once
        await login.InvokeAsync(() => login.Find("form").Submit());
        // An empty URL field is rejected before anything is opened.
        Assert.Null(OpenedUrl());

        // The space makes the value fail URL validation, which the alert then reports.
        await login.InvokeAsync(() => login.Find("#auraUrl").Change("aura server.example"));
        await login.InvokeAsync(() => login.Find("form").Submit());
        login.WaitForAssertion(() => Assert.Contains("must be a valid HTTP or HTTPS URL", login.Find(".alert-danger").TextContent), Wait);

        await login.InvokeAsync(() => login.Find("#auraUrl").Change(_fixture.AuraUrl));
        await login.InvokeAsync(() => login.Find("form").Submit());
        login.WaitForAssertion(() => Assert.StartsWith(_fixture.AuraUrl + "oauth/authorize?", OpenedUrl()), Wait);
        // The state query value of the authorize URL must match the one written to the bz_session
        // cookie through eval.
        var state = System.Web.HttpUtility.ParseQueryString(new Uri(OpenedUrl()!).Query)["state"];
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "eval" && ((string)i.Arguments[0]!).Contains($"'bz_session=' + \"{state}\""));
    }

    [Fact]
    public async Task The_server_list_shows_each_server_with_its_status_and_last_job()
    {
        // Signs a server in and saves it, so the list has a card to show.
        await SignedInServerAsync();

        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();
        index.WaitForAssertion(() => Assert.Contains(_fixture.AuraUrl, index.Markup), Wait);
        index.WaitForAssertion(() => Assert.Contains("Online", CardOf(index).TextContent), Wait);

        using var http = new HttpClient();
        // Posting a sample PDF as a print job gives the server a job whose completion the card
        // should report.
        var pdf = new ByteArrayContent(await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "sample.pdf")));
        (await http.PostAsync($"{_fixture.AuraUrl}jobs?printer={SmartHubFixture.Printer}", pdf)).EnsureSuccessStatusCode();

        // Singleline lets the dots cross the line breaks in the card's text between the label, the
        // printer and the status.
        index.WaitForAssertion(() => Assert.Matches(new Regex($"Last Job:.*{SmartHubFixture.Printer}.*Completed", RegexOptions.Singleline), CardOf(index).TextContent), Wait);
    }

    [Fact]
    public async Task Add_New_Server_signs_in_and_saves_the_server_by_its_name()
    {
        var entry = Render<ServerEntry>();
        entry.Find("#serverUrl").Change(_fixture.AuraUrl);
        entry.Find("#serverName").Change("Added by the UI");
        entry.Find("form").Submit();
        entry.WaitForAssertion(() => Assert.StartsWith(_fixture.AuraUrl + "oauth/authorize?", OpenedUrl()), Wait);

        await using var hub = await _fixture.ConnectHubAsync();
        // The test completes the authorize flow itself from the opened URL, standing in for the
        // browser.
        var callback = await SmartHubFixture.CallBackAsync(hub, OpenedUrl()!);

        Assert.True(callback.Value, callback.ErrorMessage);
        // The name typed in the form, not the URL, must be what the Server saved.
        Assert.Equal("Added by the UI", (await _fixture.SavedConnectionAsync()).ServerName);
    }

    [Fact]
    public async Task Re_login_opens_the_authorize_page_of_the_server()
    {
        await SignedInServerAsync();
        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();
        index.WaitForAssertion(() => CardOf(index), Wait);
        WaitForHub(index);

        await ClickAsync(index, "Re-login");

        index.WaitForAssertion(() => Assert.StartsWith(_fixture.AuraUrl + "oauth/authorize?", OpenedUrl()), Wait);
    }

    [Fact]
    public async Task Edit_Server_saves_the_details_and_authenticates_with_the_server()
    {
        // The UI's hub connection is started directly because no page is rendered here to start
        // it.
        await Services.GetRequiredService<SignalRService>().StartAsync();
        ServerConnectionApiModel? saved = null;
        var modal = Render<EditServerModal>(parameters => parameters
            .Add(m => m.server, new ServerConnectionApiModel { ServerUrl = _fixture.AuraUrl, ServerName = "Edited" })
            .Add(m => m.OnSaveChanges, (ServerConnectionApiModel server) => saved = server));

        // Submit hands the edited details to OnSaveChanges, captured in saved.
        await modal.InvokeAsync(() => modal.Find("button[type=submit]").Click());
        Assert.Equal("Edited", saved?.ServerName);

        await modal.InvokeAsync(() => modal.FindAll("button").Single(b => b.TextContent.Contains("Authenticate")).Click());
        // Authenticate navigates through the NavigationManager rather than through
        // openInCurrentTab as Login does.
        modal.WaitForAssertion(() => Assert.StartsWith(_fixture.AuraUrl + "oauth/authorize?", Services.GetRequiredService<NavigationManager>().Uri), Wait);
    }

    [Fact]
    public async Task Leaving_the_server_list_stops_its_timer_and_keeps_the_UI_connection()
    {
        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();
        WaitForHub(index);
        // Read by reflection; if the field is renamed, GetField returns null and the test throws
        // here.
        var timer = (System.Timers.Timer)typeof(BRIRITOR.Eclipse.SmartHub.UI.Pages.Index)
            .GetField("statusUpdateTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(index.Instance)!;

        // Disposes only the rendered components, so the scoped SignalRService remains to be
        // checked.
        await DisposeComponentsAsync();

        Assert.False(timer.Enabled);
        Assert.Equal(HubConnectionState.Connected, Services.GetRequiredService<SignalRService>().HubConnection.State);
    }

    [Fact]
    public async Task Sync_has_the_server_connect_and_take_the_company_again()
    {
        var saved = await SignedInServerAsync();
        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();
        index.WaitForAssertion(() => Assert.Contains("Online", CardOf(index).TextContent), Wait);
        // Sets the company directly in the database, bypassing the UI, so only a fresh sync can
        // restore it.
        await _fixture.Scoped(s => s.GetRequiredService<ApplicationDbContext>().ServerConnections
            .Where(c => c.Id == saved.Id).ExecuteUpdateAsync(c => c.SetProperty(x => x.Company, "Unknown")));

        await ClickAsync(index, "Sync");

        // Polls until the Server has connected again and written the company it received.
        await SmartHubFixture.WaitUntilAsync(async () => (await _fixture.SavedConnectionAsync()).Company == "Test_Dealer", "the company is synced");
    }

    [Fact]
    public async Task Delete_asks_for_confirmation_then_removes_the_server_everywhere()
    {
        var saved = await SignedInServerAsync();
        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();
        index.WaitForAssertion(() => CardOf(index), Wait);

        await ClickAsync(index, "Delete");
        Assert.Contains("Delete Server", index.Find(".modal-title").TextContent);
        // The card is gone only after the confirmation is clicked, not after the first Delete.
        await index.InvokeAsync(() => index.Find("button.confirm").Click());

        index.WaitForAssertion(() => Assert.DoesNotContain(_fixture.AuraUrl, index.Markup), Wait);
        Assert.False(await _fixture.Scoped(s => s.GetRequiredService<ApplicationDbContext>().ServerConnections.AnyAsync(c => c.Id == saved.Id)));
        // The fake server must have received the delete with the id serialised as a JSON number.
        Assert.Contains(_fixture.AuraState.Received, r => r.Kind == "DeleteServerConnection" && r.Message!.Contains($"\"Id\":{saved.Id}"));
    }

    [Fact]
    public async Task Logout_signs_the_user_out_and_leaves_the_server_list()
    {
        var authentication = (CustomAuthenticationStateProvider)Services.GetRequiredService<AuthenticationStateProvider>();
        // Starts signed in so Logout has a user to sign out.
        await authentication.MarkUserAsAuthenticated("JohnDoe");
        var index = Render<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index>();

        await index.InvokeAsync(() => index.FindAll("button").Single(b => b.TextContent.Contains("Logout")).Click());

        index.WaitForAssertion(() => Assert.False(authentication.GetAuthenticationStateAsync().Result.User.Identity!.IsAuthenticated), Wait);
        Assert.Equal("http://localhost/", Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Access_denied_shows_the_message_the_middleware_decrypted()
    {
        // Encrypted with the named-pipe key that the middleware decrypts with.
        var encrypted = EncryptionService.EncryptResourceObjectId("No Aura Hub access", AppProtection.GetNamedPipeKey());
        // Redirects are not followed, so the middleware's Location header can be read as it was
        // sent.
        using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        var response = await browser.GetAsync(new Uri(_fixture.Ui.ClientOptions.BaseAddress, "/access-denied?error=" + Uri.EscapeDataString(encrypted)));

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        var plainUrl = response.Headers.Location!.ToString();
        // The plain URL carries the decrypted message in its query for the page to show.
        Services.GetRequiredService<NavigationManager>().NavigateTo(plainUrl);
        Assert.Contains("No Aura Hub access", Render<AccessDenied>().Find(".alert-danger").TextContent);
    }

    [Fact]
    public async Task The_callback_handler_hands_the_callback_to_the_server_over_the_named_pipe()
    {
        await using var hub = await _fixture.ConnectHubAsync();
        // Sign-in gives the authorize URL and its state, which later identifies the authentication
        // on the hub.
        var signIn = await hub.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync",
            new ServerConnectionApiModel { ServerUrl = _fixture.AuraUrl }, true);
        var callbackUrl = await SmartHubFixture.AuthorizeAsync(signIn.Value!.AuthUrl);

        // The callback URL, passed as command-line arguments would be, must be recognised as a
        // callback.
        Assert.True(OAuthCallbackHandler.IsCallback([callbackUrl]));
        // Zero is the handler's success result after sending the callback over the pipe.
        Assert.Equal(0, await OAuthCallbackHandler.HandleAsync(callbackUrl));

        // The Server must now report the state as authenticated, showing the pipe delivered the
        // callback.
        Assert.True((await hub.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", signIn.Value.State)).IsAuthenticated);
    }

    /// <summary>
    /// With isAuthenticateOnly false the Server keeps the connection, which is then read back from
    /// the database.
    /// </summary>
    private async Task<ServerConnection> SignedInServerAsync()
    {
        await using (var hub = await _fixture.ConnectHubAsync())
            await _fixture.SignInAsync(hub, isAuthenticateOnly: false);
        return await _fixture.SavedConnectionAsync();
    }

    /// <summary>Waits until the page has started the UI's connection to the Server, as a user waits for it to load.</summary>
    private void WaitForHub(IRenderedComponent<IComponent> component) =>
        component.WaitForAssertion(() => Assert.Equal(HubConnectionState.Connected, Services.GetRequiredService<SignalRService>().HubConnection.State), Wait);

    /// <summary>Clicks a button of the server's card (the list re-renders every second: find and click at once).</summary>
    private Task ClickAsync(IRenderedComponent<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index> index, string button) =>
        index.InvokeAsync(() => CardOf(index).QuerySelectorAll("button").Single(b => b.TextContent.Contains(button)).Click());

    /// <summary>
    /// Single throws when no card or more than one card names the server, so inside
    /// WaitForAssertion this also waits for the card to appear.
    /// </summary>
    private AngleSharp.Dom.IElement CardOf(IRenderedComponent<BRIRITOR.Eclipse.SmartHub.UI.Pages.Index> index) =>
        index.FindAll(".card").Single(card => card.TextContent.Contains(_fixture.AuraUrl));
}
