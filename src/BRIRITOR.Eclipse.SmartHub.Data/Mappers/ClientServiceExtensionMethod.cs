using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Mappers
{
    /// <summary>
    /// Provides extension methods for mapping between Entity Model and API Viewmodel.
    /// </summary>
    public static class ClientServiceExtensionMethod
    {
        /// <summary>
        /// Converts a collection of Server Connection entities to their corresponding <see cref="ServerConnectionApiModel"/> representations.
        /// </summary>
        /// <param name="serverConnections">A task that represents the asynchronous operation. The task result contains an enumerable
        /// collection of <see cref="ServerConnection"/> entities.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains an enumerable collection of <see
        /// cref="ServerConnectionApiModel"/> objects mapped from the provided server connection entities.</returns>
        public static async Task<IEnumerable<ServerConnectionApiModel>> ToApiModel(this Task<IEnumerable<ServerConnection>> serverConnections)
         => (await serverConnections).Select(sd => new ServerConnectionApiModel
         {
             Id = sd.Id,
             ServerName = sd.ServerName ?? string.Empty,
             Company = sd.Company,
             ServerUrl = sd.ServerUrl ?? string.Empty,
             UpdatedAt = sd.UpdatedAt,
             Message = sd.Message ?? string.Empty,
             Status = sd.Status ?? string.Empty
         });

        /// <summary>
        /// Converts a server connection entity to its corresponding API model representation.
        /// </summary>
        /// <param name="serverConnection">The server connection entity to convert. Cannot be null.</param>
        /// <returns>A ServerConnectionApiModel containing the API representation of the specified server connection entity.</returns>
        public static ServerConnectionApiModel ToApiModel(this ServerConnection serverConnection)
        {
            // ServerUrl is read through the entity getter, so the API model always gets a trailing
            // slash. Company is passed through and may stay null.
            return new ServerConnectionApiModel
            {
                Id = serverConnection.Id,
                ServerName = serverConnection.ServerName ?? string.Empty,
                ServerUrl = serverConnection.ServerUrl ?? string.Empty,
                Company = serverConnection.Company,
                UpdatedAt = serverConnection.UpdatedAt,
                Message = serverConnection.Message ?? string.Empty,
                Status = serverConnection.Status ?? string.Empty
            };
        }

        /// <summary>
        /// Converts a <see cref="ServerConnectionApiModel"/> instance to its corresponding
        /// <see cref="ServerConnection"/> data model representation.
        /// </summary>
        /// <remarks>Missing names, URLs and messages become empty strings, a missing status becomes
        /// <c>NotStarted</c>, and <c>UpdatedAt</c> is set to the current UTC time.</remarks>
        /// <param name="serverConnectionApiModel">The <see cref="ServerConnectionApiModel"/> to convert. Cannot be <see langword="null"/>.</param>
        /// <returns>A <see cref="ServerConnection"/> entity populated with values from <paramref name="serverConnectionApiModel"/>.</returns>
        public static ServerConnection ToDataModel(this ServerConnectionApiModel serverConnectionApiModel)
        {
            // UpdatedAt always takes the current UTC time, whatever the API model holds. A missing
            // Status becomes NotStarted rather than empty, and Id is copied as given.
            return new ServerConnection
            {
                Id = serverConnectionApiModel.Id,
                ServerName = serverConnectionApiModel.ServerName ?? string.Empty,
                ServerUrl = serverConnectionApiModel.ServerUrl ?? string.Empty,
                Company = serverConnectionApiModel.Company,
                Message = serverConnectionApiModel.Message ?? string.Empty,
                UpdatedAt = System.DateTime.UtcNow,
                Status = serverConnectionApiModel.Status ?? ConnectionStatus.NotStarted.ToString()
            };
        }
    }
}
