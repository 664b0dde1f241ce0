/*
 * Reads and writes AuthToken rows through EF Core, looking tokens up by the id of the server
 * connection they belong to rather than by the token's own key. A lookup reports a missing token
 * as an ErrorOr not-found error instead of null, and each add or delete is saved at once.
 */
using ErrorOr;
using Microsoft.EntityFrameworkCore;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories;

public partial class AuthTokenRepository : IAuthTokenRepository, IGenericRepository<AuthToken>
{
    private readonly ApplicationDbContext _context;
    private readonly DbSet<AuthToken> _dbSet;
    public AuthTokenRepository(ApplicationDbContext context)
    {
        _context = context;
        _dbSet = _context.Set<AuthToken>();
    }
    public async Task<ErrorOr<AuthToken>> GetByConnIdAsync(int id)
    {
        // Include loads the related ServerConnection in the same query, and FirstOrDefaultAsync
        // takes one token even if several share this connection id.
        var query = await _dbSet.Include(t => t.ServerConnection)
                               .FirstOrDefaultAsync(t => t.ServerConnectionId == id);
        if (query is null)
            return Error.NotFound("General.NotFound", "AuthToken is not found");
        return query;
    }

    public async Task<IEnumerable<AuthToken>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }

    public IQueryable<AuthToken> GetAllForRead()
    {
        // The returned entities are not tracked, so changes made to them are not written by
        // SaveChangesAsync.
        return _dbSet.AsNoTracking();
    }

    public async Task AddAsync(AuthToken entity)
    {
        await _dbSet.AddAsync(entity);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The id is a server connection id, not the token's key, because the token is found through
    /// GetByConnIdAsync.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var result = await GetByConnIdAsync(id);
        var authTokenToDelete = result.Value;

        if (authTokenToDelete != null)
        {
            _dbSet.Remove(authTokenToDelete);
            await _context.SaveChangesAsync();
        }
    }
    public Task<bool> IsTokenExist(int connectionId)
    {
        return _dbSet.AnyAsync(t => t.ServerConnectionId == connectionId);
    }
}
