/*
 * Stores ServerConnection rows through EF Core, saving each write at once. AddOrUpdateAsync
 * matches an incoming connection to an existing row by id or by URL and copies its fields onto
 * that row, or inserts it when neither matches.
 */
using Microsoft.EntityFrameworkCore;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;
using BRIRITOR.Eclipse.Shared.Extensions;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    public class ServerConnectionRepository: IServerConnectionRepository
    {
        private readonly ApplicationDbContext _context;
        public ServerConnectionRepository(ApplicationDbContext context) 
        {
             _context = context;
        }
        public async Task<ServerConnection?> GetByIdAsync(int id)
        {
            // FindAsync returns an entity the context already tracks before it queries the
            // database, and returns null when no row has this id.
            return await _context.ServerConnections.FindAsync(id);
        }

        public async Task<IEnumerable<ServerConnection>> GetAllAsync()
        {
            return await _context.ServerConnections.ToListAsync();
        }

        public async Task AddAsync(ServerConnection serverConnection)
        {
            await _context.ServerConnections.AddAsync(serverConnection);
            await _context.SaveChangesAsync();
        }

        public async Task DeleteAsync(int id)
        {
            // A missing id does nothing: nothing is removed and nothing is saved.
            var serverConnection = await GetByIdAsync(id);
            if (serverConnection != null)
            {
                _context.ServerConnections.Remove(serverConnection);
                await _context.SaveChangesAsync();
            }
        }
		public async Task<ServerConnection> AddOrUpdateAsync(ServerConnection serverConnection)
		{
            var serverUrl = serverConnection.ServerUrl.ToStringOrNull();

			var existingConnection = await _context.ServerConnections
                .FirstOrDefaultAsync(sc => sc.Id == serverConnection.Id || sc.ServerUrl == serverUrl);
            if (existingConnection != null)
            {
                existingConnection.ServerUrl = serverConnection.ServerUrl;
                existingConnection.ServerName = serverConnection.ServerName;
                existingConnection.Message = serverConnection.Message;
                existingConnection.Status = serverConnection.Status;
                existingConnection.AuthToken = serverConnection.AuthToken;
                // Only these six fields are copied, and Id and any other columns keep their stored
                // values.
                existingConnection.UpdatedAt = serverConnection.UpdatedAt;
                await _context.SaveChangesAsync();
                return existingConnection;
            }
            else
            {
                var result = await _context.ServerConnections.AddAsync(serverConnection);
                await _context.SaveChangesAsync();
                // Entity is the instance that was passed in, now tracked, with any
                // database-generated key filled in by the save.
                return result.Entity;
            }
        }
        public async Task<bool> IsServerExist(int connectionId)
        {
            return await _context.ServerConnections.AnyAsync(sc => sc.Id == connectionId);
        }
    }
}
