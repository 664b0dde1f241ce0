using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Data.Repositories
{
    public class AuthTokenRepository : GenericRepository<AuthToken>, IAuthTokenRepository
    {
        public AuthTokenRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
        }

        public async Task<AuthToken> AddOrUpdate(AuthToken entity)
        {
            var connectionExist = await _dbContext.AuthTokens.FirstOrDefaultAsync(item => item.ServerConnectionId == entity.ServerConnectionId);
            if (connectionExist != null)
            {
                connectionExist.RefreshToken = entity.RefreshToken;
                connectionExist.UpdatedAt = entity.UpdatedAt;
                connectionExist.ExpiredAt =entity.ExpiredAt;
                connectionExist.ServerConnectionId = entity.ServerConnectionId;
                connectionExist.TokenType = entity.TokenType;
                _dbContext.AuthTokens.Update(connectionExist);
            }
            else
            {
                _dbContext.AuthTokens.Add(entity);
            }
           await  _dbContext.SaveChangesAsync();
            return entity;
        }

        public async Task<bool> IsTokenExist(int connectionId)
        {
           var connExist=await _dbContext.AuthTokens.FirstOrDefaultAsync(item => item.ServerConnectionId == connectionId);
           return connExist != null;
        }
    }
}
