/*
 * Inserts or updates the single auth token stored for a server connection, matched by
 * ServerConnectionId, and saves it in one SaveChangesAsync call.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    public partial class AuthTokenRepository
    {
        public async Task<AuthToken> AddOrUpdate(AuthToken entity)
        {
            var connectionExist = await _context.AuthTokens.FirstOrDefaultAsync(item => item.ServerConnectionId == entity.ServerConnectionId);
            if (connectionExist != null)
            {
                // Only the refresh token, timestamps, expiry and type are copied; CompanyId,
                // Version and CreatedAt keep their stored values.
                connectionExist.RefreshToken = entity.RefreshToken;
                connectionExist.UpdatedAt = entity.UpdatedAt;
                connectionExist.ExpiredAt =entity.ExpiredAt;
                connectionExist.ServerConnectionId = entity.ServerConnectionId;
                connectionExist.TokenType = entity.TokenType;
                _context.AuthTokens.Update(connectionExist);
            }
            else
            {
                _context.AuthTokens.Add(entity);
            }
           await  _context.SaveChangesAsync();
            // On update this returns the argument, not the tracked row.
            return entity;
        }
    }
}
