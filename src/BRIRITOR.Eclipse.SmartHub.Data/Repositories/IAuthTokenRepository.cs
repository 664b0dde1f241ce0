using System.Threading.Tasks;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    /// <summary>
    /// Defines a repository for managing authentication tokens, including methods for adding, updating, deleting, and querying tokens.
    /// </summary>
    public interface IAuthTokenRepository :IGenericRepository<AuthToken>
    {
        /// <summary>
        /// Adds a new authentication token or updates an existing one if it already exists.
        /// </summary>
        /// <param name="entity">The authentication token to add or update. Must not be null.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the added or updated authentication
        /// token.</returns>
        Task<AuthToken> AddOrUpdate(AuthToken entity);
        /// <summary>
        /// Determines whether an authentication token exists for the specified connection ID.
        /// </summary>
        /// <remarks>This method does not validate the authenticity or expiration of the token; it only
        /// checks for the record's presence in the data store.</remarks>
        /// <param name="connectionId">The unique identifier of the connection to check for an associated authentication token.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains <see langword="true"/> if an
        /// authentication token exists for the specified connection ID; otherwise, <see langword="false"/>.</returns>
        Task<bool> IsTokenExist(int connectionId);
    }
}
