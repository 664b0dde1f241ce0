/*
 * Sets up the Blazor Server host in three steps: ConfigureServices registers the services,
 * ConfigureKestrel sets up the listeners, and ConfigureApp builds the request pipeline. Kestrel
 * listens on a named pipe and on a loopback TCP port. On Windows the pipe is guarded by the access
 * list from CreateSystemPipeSecurity; on other systems a Unix socket takes its place. The TCP port
 * number is written to a file so it can be found from outside this process.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using Blazored.Toast;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.UI.Data;
using BRIRITOR.Eclipse.SmartHub.UI.Middlewares;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

namespace BRIRITOR.Eclipse.SmartHub.UI;

public static class WebApplicationExtensions
{
   /// <summary>
   /// SignalRService is a singleton, so every request and circuit shares one instance and its
   /// state. The repositories and the default-scoped DbContext get a fresh instance per request or
   /// circuit.
   /// </summary>
   public static void ConfigureServices(this IServiceCollection services)
   {
      services.AddControllers();
      services.AddRazorPages();
      services.AddServerSideBlazor();
      services.AddScoped<BlazorService>();
      services.AddScoped<IServerConnectionRepository, ServerConnectionRepository>();
      services.AddScoped<IAuthTokenRepository, AuthTokenRepository>();
      services.AddMemoryCache();
      services.AddDbContext<ApplicationDbContext>();
      services.AddBlazoredToast();
      services.AddSingleton<SignalRService>();
   }

   public static void ConfigureKestrel(this IWebHostBuilder webHost)
   {
      // UseNamedPipes and PipeSecurity only work on Windows, so the pipe transport and its access
      // list are set up only there.
      if (OperatingSystem.IsWindows())
      {
         var pipeSecurity = CreateSystemPipeSecurity();
         webHost.UseNamedPipes(opts =>
         {
            opts.PipeSecurity = pipeSecurity;
            // With CurrentUserOnly off, the PipeSecurity rules decide who may connect, so
            // processes running as other accounts can reach the pipe.
            opts.CurrentUserOnly = false;
         });
      }
      webHost.ConfigureKestrel(opts =>
      {
         if (OperatingSystem.IsWindows())
            opts.ListenNamedPipe(ClientOAuthConstant.NAMED_PIPE_NAME);
         else
         {
            // Named pipes in Kestrel exist only on Windows: serve the pipe name as the Unix socket NamedPipeClientStream dials
            var socketPath = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + ClientOAuthConstant.NAMED_PIPE_NAME);
            // Removes a socket file left by an earlier run, because binding to a path that already
            // exists fails. File.Delete does nothing when the file is absent.
            File.Delete(socketPath);
            opts.ListenUnixSocket(socketPath);
         }
         // The port is chosen and saved before the loopback listener starts, so the file holds the
         // port actually used. For example, port 5123 makes appPort.txt contain "5123", replacing
         // any earlier value.
         var port = Utils.GetFreePort();
         Log.Information($"App is running on http://localhost:{port}");

         // Save the port to a file
         var portFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EclipseSmartHub");
         Directory.CreateDirectory(portFilePath);
         File.WriteAllText(Path.Combine(portFilePath, "appPort.txt"), port.ToString());

         opts.Listen(IPAddress.Loopback, port);
      });
   }

   /// <summary>
   /// Grants the same pipe rights to authenticated users, built-in users and built-in
   /// administrators. Each rule has its own try, so if one account fails the others still apply. If
   /// every rule fails, the returned PipeSecurity has no rules.
   /// </summary>
   private static PipeSecurity CreateSystemPipeSecurity()
   {
      var ps = new PipeSecurity();

      // Authenticated Users
      try
      {
         ps.AddAccessRule(new PipeAccessRule(
             new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
             PipeAccessRights.ReadWrite |
             PipeAccessRights.CreateNewInstance |
             PipeAccessRights.ReadExtendedAttributes |
             PipeAccessRights.WriteExtendedAttributes |
             PipeAccessRights.ReadAttributes |
             PipeAccessRights.WriteAttributes |
             PipeAccessRights.ReadWrite,
             AccessControlType.Allow));
      }
      catch { }

      // Builtin Users
      try
      {
         ps.AddAccessRule(new PipeAccessRule(
             new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
             PipeAccessRights.ReadWrite |
             PipeAccessRights.CreateNewInstance |
             PipeAccessRights.ReadExtendedAttributes |
             PipeAccessRights.WriteExtendedAttributes |
             PipeAccessRights.ReadAttributes |
             PipeAccessRights.WriteAttributes |
             PipeAccessRights.ReadWrite,
             AccessControlType.Allow));
      }
      catch { }

      // Builtin Administrators
      try
      {
         ps.AddAccessRule(new PipeAccessRule(
             new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
             PipeAccessRights.ReadWrite |
             PipeAccessRights.CreateNewInstance |
             PipeAccessRights.ReadExtendedAttributes |
             PipeAccessRights.WriteExtendedAttributes |
             PipeAccessRights.ReadAttributes |
             PipeAccessRights.WriteAttributes |
             PipeAccessRights.ReadWrite,
             AccessControlType.Allow));
      }
      catch { }

      return ps;
   }

   /// <summary>
   /// The error handler comes first so it wraps everything after it. The query-string middleware
   /// runs before the controllers, the Blazor hub and the /_Host fallback, which serves any path
   /// that matches nothing else.
   /// </summary>
   public static void ConfigureApp(this WebApplication app)
   {
      if (!app.Environment.IsDevelopment())
      {
         app.UseExceptionHandler("/Error");
         app.UseHsts();
      }
      else
         app.UseDeveloperExceptionPage();

      app.UseStaticFiles();

      app.UseRouting();

      app.UseHttpsRedirection();

      app.UseMiddleware<DecryptQueryStringMiddleware>();

      app.MapControllers();
      app.MapBlazorHub();
      app.MapFallbackToPage("/_Host");
   }
}
