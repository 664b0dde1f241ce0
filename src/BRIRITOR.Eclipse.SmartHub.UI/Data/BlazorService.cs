using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Mappers;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

namespace BRIRITOR.Eclipse.SmartHub.UI.Data
{
    /// <summary>
    /// The server connections the pages list and manage: rows of the local database, kept in step with the Server's hub.
    /// </summary>
    public class BlazorService
    {
        private readonly IServerConnectionRepository _serverConnectionRepository;
        private readonly SignalRService _signalRService;

        public BlazorService(IServerConnectionRepository serverConnectionRepository, SignalRService signalRService)
        {
            _serverConnectionRepository = serverConnectionRepository;
            _signalRService = signalRService;
        }

        public Task<IEnumerable<ServerConnectionApiModel>> GetServerDetails()
        {
            // Reads the local database only; the hub is not contacted.
            return _serverConnectionRepository.GetAllAsync().ToApiModel();
        }

        /// <summary>
        /// SendAsync does not wait for the hub method to run, so this returns before the sync has
        /// happened.
        /// </summary>
        public async Task SyncConnection(int id)
        {
            var serverConnection = await _serverConnectionRepository.GetByIdAsync(id);
            await _signalRService.StartAsync();
            await _signalRService.HubConnection.SendAsync("ReceiveServerConnection", JsonSerializer.Serialize(serverConnection));
        }

        /// <summary>
        /// Writes the local row only; the hub is not told of the change.
        /// </summary>
        public async Task UpdateServer(ServerConnectionApiModel serverConnection)
        {
            await _serverConnectionRepository.AddOrUpdateAsync(serverConnection.ToDataModel());
        }

        /// <summary>
        /// The row is read first because the hub receives the full serialized record. The local
        /// delete runs last, so if either hub call throws, the row stays and the delete can be
        /// tried again.
        /// </summary>
        public async Task DeleteServer(int id)
        {
            var serverConnection = await _serverConnectionRepository.GetByIdAsync(id);
            await _signalRService.StartAsync();
            await _signalRService.HubConnection.InvokeAsync<bool>("DeleteServerConnection", JsonSerializer.Serialize(serverConnection));
            await _signalRService.HubConnection.InvokeAsync<bool>("DeleteRefreshTokenJob", id);
            await _serverConnectionRepository.DeleteAsync(id);
        }
    }
}
