/*
 * Wraps a server connection repository for lookup and update, and pushes strings to every client
 * of a SignalR hub. The lookup and the model-based update throw when the id is not found, while
 * the id/message/status update reports failure as an ErrorOr value instead. Errors are logged
 * through the static Serilog logger rather than an injected one.
 */
using ErrorOr;
using Microsoft.AspNetCore.SignalR;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using Serilog;
using BRIRITOR.Eclipse.SmartHub.Server.Hubs;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

public class ServerConnectionService : IServerConnectionService
{
    private readonly IServerConnectionRepository _serverConnectionRepository;
    private readonly IHubContext<BlazorConnectionHub> _blazorConnectionHub;

    public ServerConnectionService(IServerConnectionRepository serverConnectionRepository,
        IHubContext<BlazorConnectionHub> connectionHub)
    {
        _serverConnectionRepository = serverConnectionRepository;
        _blazorConnectionHub = connectionHub;
    }


    public async Task<IEnumerable<ServerConnection>> GetAllConnectionsAsync()
    {
        return await _serverConnectionRepository.GetAllAsync();
    }

    /// <summary>
    /// Only Message, Status and Company are copied from the model onto the stored entity before
    /// saving; every other field keeps its stored value. An unknown id raises a plain Exception
    /// that the catch logs and rethrows.
    /// </summary>
    public async Task<ServerConnection> UpdateConnection(ServerConnectionApiModel apiModel)
    {
        try
        {
            var connection =
                await _serverConnectionRepository.GetByIdAsync(apiModel.Id);
            if (connection is null)
            {
                throw new Exception("Server connection not found");
            }

            connection.Message = apiModel.Message;
            connection.Status = apiModel.Status;
            connection.Company = apiModel.Company;

            await _serverConnectionRepository.AddOrUpdateAsync(connection);

            return connection;
        }
        catch (Exception e)
        {
            Log.Error(e, "ServerConnectionService.UpdateConnection: Exception occurred");
            throw;
        }
    }

    /// <summary>
    /// A null result from the repository becomes an exception, so callers never receive null.
    /// </summary>
    public async Task<ServerConnection> GetConnectionByIdAsync(int id)
    {
        try
        {
            var connection =
                await _serverConnectionRepository.GetByIdAsync(id);
            if (connection is null)
            {
                throw new Exception("Server connection not found");
            }

            return connection;
        }
        catch (Exception e)
        {
            Log.Error(e, "ServerConnectionService.GetConnectionByIdAsync: Exception occurred");
            throw;
        }
    }

    /// <summary>
    /// This overload never throws. An unknown id returns a NotFound error, and any exception
    /// becomes an Unexpected error whose code is the exception message and whose description is
    /// fixed text.
    /// </summary>
    public async Task<ErrorOr<Success>> UpdateConnection(int id, string message, ConnectionStatus status)
    {
        try
        {
            var connection =
                await _serverConnectionRepository.GetByIdAsync(id);
            if (connection is null)
            {
                return Error.NotFound();
            }

            connection.Message = message;
            // The enum is stored as its member name, which matches the string Status that the
            // model-based overload copies straight from the API model.
            connection.Status = status.ToString();

            await _serverConnectionRepository.AddOrUpdateAsync(connection);

            return Result.Success;
        }
        catch (Exception e)
        {
            Log.Error(e, "ServerConnectionService.UpdateConnection: Exception occurred");
            return Error.Unexpected(e.Message, "An unexpected error has occurred.");
        }
    }

    /// <summary>
    /// Sends the string unchanged to every connected client under the method name
    /// "ReceiveUpdatedServerConnection", so clients must register a handler with exactly that name.
    /// Send failures are logged and rethrown.
    /// </summary>
    public async Task BroadcastUpdatedServerConnection(string connection)
    {
        try
        {
            await _blazorConnectionHub.Clients.All.SendAsync("ReceiveUpdatedServerConnection", connection);
        }
        catch (Exception e)
        {
            Log.Error(e, "ServerConnectionService.BroadcastUpdatedServerConnection: Exception occurred");
            throw;
        }
    }

    /// <summary>
    /// Uses the same broadcast pattern under "ReceiveJobUpdate". The payload arrives as a
    /// ready-made string, and no serialization happens here.
    /// </summary>
    public async Task BroadcastJobUpdate(string jobUpdate)
    {
        try
        {
            await _blazorConnectionHub.Clients.All.SendAsync("ReceiveJobUpdate", jobUpdate);
        }
        catch (Exception e)
        {
            Log.Error(e, "ServerConnectionService.BroadcastJobUpdate: Exception occurred");
            throw;
        }
    }
}
