using Microsoft.AspNetCore.Components.Authorization;
using Serilog;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.UI;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

// Configured before the callback check, so both the early exit and the host can log. Microsoft
// categories are limited to warnings.
Log.Logger = new LoggerConfiguration()
    .MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Warning)
    .WriteTo.Console()
    .CreateLogger();

// Started by Windows as the eclipsesmarthub: URI-scheme handler, with the OAuth callback URL as the only argument
if (OAuthCallbackHandler.IsCallback(args))
    return await OAuthCallbackHandler.HandleAsync(args[0]);

var builder = WebApplication.CreateBuilder(args);
builder.Host.UseSerilog();
builder.Host.AppProtectionInitialize();
builder.WebHost.ConfigureKestrel();
// the framework's and packages' web assets (blazor.server.js, Blazored.Toast) when run from the build output
builder.WebHost.UseStaticWebAssets();
builder.Services.ConfigureServices();
// Registered after ConfigureServices so this is the provider resolved, which Login's cast to
// CustomAuthenticationStateProvider relies on.
builder.Services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
builder.Services.AddAuthorizationCore();

var app = builder.Build();
// The database is migrated before the app starts serving requests.
app.Services.ApplyMigrations();
app.ConfigureApp();
await app.RunAsync();
// Exit code for a normal host shutdown. The callback path returns the handler's own code.
return 0;
