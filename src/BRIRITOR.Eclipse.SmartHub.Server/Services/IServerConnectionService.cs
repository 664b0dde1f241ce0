/*
 * Contract for reading, saving and broadcasting server connections and job updates. One
 * UpdateConnection overload saves a full API model and returns the entity.
 */
using ErrorOr;
using Microsoft.AspNetCore.SignalR;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

public interface IServerConnectionService
{
    Task<IEnumerable<ServerConnection>> GetAllConnectionsAsync();
    Task<ServerConnection> UpdateConnection(ServerConnectionApiModel apiModel);
    Task BroadcastUpdatedServerConnection(string connection);
    Task BroadcastJobUpdate(string jobUpdate);

    /// <summary>
    /// Sets a connection's message and status by id and reports failure as an ErrorOr error. The
    /// exception filter uses it to mark a connection Failed.
    /// </summary>
    Task<ErrorOr<Success>> UpdateConnection(int id, string message, ConnectionStatus status);

    Task<ServerConnection> GetConnectionByIdAsync(int id);
}
