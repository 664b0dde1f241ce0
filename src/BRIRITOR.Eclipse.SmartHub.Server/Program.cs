using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.Server.Filters;
using BRIRITOR.Eclipse.SmartHub.Server.Hubs;
using BRIRITOR.Eclipse.SmartHub.Server.Services;
using BRIRITOR.Eclipse.SmartHub.Server.Workers;
using BRIRITOR.Eclipse.SmartHub.Service.Profiles;
using BRIRITOR.Eclipse.SmartHub.Service.Services;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
using Microsoft.AspNetCore.SignalR;
using Quartz;
using Serilog;

Log.Logger = new LoggerConfiguration()
    .MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Warning)
    .WriteTo.Console()
    .CreateLogger();

var builder = WebApplication.CreateBuilder(args);
builder.Host.UseSerilog();
builder.Host.AppProtectionInitialize();
// Listens on loopback only, on a fixed port.
builder.WebHost.UseUrls("http://localhost:6758");

builder.Services.AddSignalR(options => options.AddFilter<GlobalExceptionHubFilter>());
builder.Services.AddSingleton<HubConnectionWorker>();
// The hosted service is resolved from the singleton registration, so the hub receives the same
// running worker instance.
builder.Services.AddHostedService(services => services.GetRequiredService<HubConnectionWorker>());
builder.Services.AddSingleton<IConnectionEventService, ConnectionEventService>();
builder.Services.AddScoped<IServerConnectionService, ServerConnectionService>();
builder.Services.AddScoped<IPrintService, PrintService>();
builder.Services.AddScoped<IEftPosService, EftPosService>();
builder.Services.AddScoped<IClientAuthenticationService, ClientAuthenticationService>();
builder.Services.AddScoped<ITokenSchedulerService, TokenSchedulerService>();
builder.Services.AddScoped<IServerConnectionRepository, ServerConnectionRepository>();
builder.Services.AddScoped<IAuthTokenRepository, AuthTokenRepository>();
builder.Services.AddDbContext<ApplicationDbContext>();
builder.Services.AddMemoryCache();
builder.Services.AddHttpClient();
builder.Services.AddAutoMapper(config => config.AddProfile<MappingProfile>());
builder.Services.AddQuartz();
builder.Services.AddQuartzHostedService();

var app = builder.Build();
// Migrations run before the host starts, so no hub call meets a missing schema.
app.Services.ApplyMigrations();
app.MapHub<BlazorConnectionHub>("/clientServiceHub");

// Token scheduling starts after StartAsync, once the Quartz hosted service is running. The
// scheduler service is scoped, hence the explicit scope.
await app.StartAsync();
using (var scope = app.Services.CreateScope())
{
    await scope.ServiceProvider.GetRequiredService<ITokenSchedulerService>().InitializeTokenSchedulingAsync();
}
await app.WaitForShutdownAsync();
