using System.Collections.Generic;
using System.Threading.Tasks;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    /// <summary>
    /// Defines a repository for managing server connection entities, including retrieval, addition, update, and deletion
    /// of server connection records.
    /// </summary>
    public interface IServerConnectionRepository
    {
        /// <summary>
        /// Asynchronously retrieves the server connection with the specified identifier.
        /// </summary>
        /// <param name="id">The unique identifier of the server connection to retrieve. Must be greater than zero.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the <see
        /// cref="ServerConnection"/> with the specified identifier, or null if no connection is found.</returns>
        Task<ServerConnection> GetByIdAsync(int id);
        /// <summary>
        /// Asynchronously retrieves all server connections from the data source.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains an enumerable collection of <see
        /// cref="ServerConnection"/> objects. The collection is empty if no server connections are found.</returns>
        Task<IEnumerable<ServerConnection>> GetAllAsync();
        /// <summary>
        /// Asynchronously adds a new server connection to the data set.
        /// </summary>
        /// <remarks>This method saves the specified server connection to the underlying data set. It does
        /// not return the newly created connection; if required, you can further retrieve the entity using its
        /// identifier after the operation completes.</remarks>
        /// <param name="serverDetail">The server connection information to add. Cannot be null.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task AddAsync(ServerConnection serverDetail);
        /// <summary>
        /// Asynchronously deletes the server connection with the specified identifier.
        /// </summary>
        /// <remarks>If the specified identifier does not exist, the operation completes without error and
        /// no changes are made. This method does not return a value and only completes when the connection is removed
        /// or no matching connection is found.</remarks>
        /// <param name="id">The unique identifier of the connection to delete. Must be greater than zero.</param>
        /// <returns>A task that represents the asynchronous delete operation.</returns>
        Task DeleteAsync(int id);
        /// <summary>
        /// Asynchronously adds a new server connection or updates an existing one in the data store.
        /// </summary>
        /// <remarks>If the specified connection already exists, its details are updated; otherwise, a new
        /// connection is added. The returned connection may include server-generated properties such as identifiers or
        /// timestamps.</remarks>
        /// <param name="serverConnection">The server connection details to add or update. Must not be null.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the added or updated server
        /// connection.</returns>
        Task<ServerConnection> AddOrUpdateAsync(ServerConnection serverConnection);
        /// <summary>
        /// Determines whether a server connection with the specified identifier exists.
        /// </summary>
        /// <remarks>The check is performed asynchronously and may involve network or I/O operations
        /// depending on the implementation.</remarks>
        /// <param name="connectionId">The unique identifier of the connection to check for existence.</param>
        /// <returns>A task that returns <see langword="true"/> if a connection with the specified ID exists; otherwise, <see
        /// langword="false"/>.</returns>
        Task<bool> IsServerExist(int connectionId);
    }
}
