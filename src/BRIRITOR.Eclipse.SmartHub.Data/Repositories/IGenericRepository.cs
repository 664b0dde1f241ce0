using ErrorOr;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    /// <summary>
    /// Defines a generic repository interface for query, save, update, and delete operations.
    /// </summary>
    /// <typeparam name="T">The entity type of the repository, which must be a reference type.</typeparam>
    public interface IGenericRepository<T> where T : class
    {
        /// <summary>
        /// Asynchronously retrieves all entities of type <typeparamref name="T"/> from the repository.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result contains an <see cref="IEnumerable{T}"/> of
        /// all entities in the repository.</returns>
        Task<IEnumerable<T>> GetAllAsync();
        /// <summary>
        /// Returns an IQueryable sequence of all entities of type T available for read-only access.
        /// </summary>
        /// <returns>An IQueryable<T> that represents the complete set of read-only entities.</returns>
        IQueryable<T> GetAllForRead();
        
        /// <summary>
        /// Asynchronously retrieves an entity of type <typeparamref name="T"/> by its connection ID.
        /// </summary>
        /// <param name="id">The unique identifier of the connection to retrieve.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the entity associated with the
        /// specified connection ID.</returns>
        Task<ErrorOr<T>> GetByConnIdAsync(int id);
        
        /// <summary>
        /// Asynchronously adds a new entity to the collection.
        /// </summary>
        /// <param name="entity">The entity to add. Cannot be null.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task AddAsync(T entity);
        
        /// <summary>
        /// Asynchronously deletes the entity with the specified identifier.
        /// </summary>
        /// <param name="id">The unique identifier of the entity to delete. Must be greater than zero.</param>
        /// <returns>A task that represents the asynchronous delete operation.</returns>
        Task DeleteAsync(int id);
    }
}
