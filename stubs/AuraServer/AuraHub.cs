// Stand-in for the Aura hub (auraApi/aurahub) that SmartHubs connect to with their access token.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;

namespace AuraServer;

public class AuraHub(AuraState state) : Hub
{
    public override Task OnConnectedAsync()
    {
        if (!AuraStandIn.HasValidToken(Context.GetHttpContext()!, state))
            Context.Abort();
        return base.OnConnectedAsync();
    }

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        state.SmartHubs.TryRemove(Context.ConnectionId, out _);
        return base.OnDisconnectedAsync(exception);
    }

    public async Task ReceiveServerDetail(string serverDetail)
    {
        var reported = JsonSerializer.Deserialize<ReportedServerJson>(serverDetail)!;
        state.SmartHubs[Context.ConnectionId] = new ReportedServer(reported.PCName, reported.ServerName, reported.ServerUrl,
            reported.ServerDeviceDetails ?? []);
        await Clients.Caller.SendAsync("RecieveConnectionInfo", (string?)null);
    }

    public Task DeleteServerConnection(string serverConnection)
    {
        state.SmartHubs.TryRemove(Context.ConnectionId, out _);
        Record("DeleteServerConnection", null, serverConnection);
        return Task.CompletedTask;
    }

    public Task RespondToServer(string requestId, string message)
    {
        Record("RespondToServer", requestId, message);
        return Task.CompletedTask;
    }

    public Task ReiceveUpdatedPrintJob(string job)
    {
        Record("ReiceveUpdatedPrintJob", null, job);
        return Task.CompletedTask;
    }

    private void Record(string kind, string? requestId, string? message) =>
        state.Received.Enqueue(new Received(DateTime.UtcNow, kind, Context.ConnectionId, requestId, message));

    private record ReportedServerJson(string? PCName, string? ServerName, string? ServerUrl, List<ReportedPrinter>? ServerDeviceDetails);
}
