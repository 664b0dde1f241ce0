/*
 * Contract for scheduling, running and cancelling token refreshes for each connection;
 * RefreshTokenAsync yields the new access token or null.
 */
using BRIRITOR.Eclipse.SmartHub.Service.Services;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;

public interface ITokenSchedulerService
{
    Task InitializeTokenSchedulingAsync();
    Task<string?> RefreshTokenAsync(int serverConnectionId);
    Task ScheduleTokenRefreshAsync(Quartz.IScheduler scheduler, int serverConnId, DateTime expiredTime);
    Task DeleteTokenRefreshAsync(int serverConnectionId);
}
