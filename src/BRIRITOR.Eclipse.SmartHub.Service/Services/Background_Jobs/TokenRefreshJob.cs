/*
 * Quartz job that refreshes one server connection's token. It reads the connection id stored under
 * "TokenId" in the job data, gets the token scheduler service from a new DI scope, and awaits the
 * refresh. A successful refresh schedules the next run of this job.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Quartz;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services.Background_Jobs;
public class TokenRefreshJob : IJob
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<TokenRefreshJob> _logger;

    public TokenRefreshJob(IServiceProvider serviceProvider, ILogger<TokenRefreshJob> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        int tokenId = context.JobDetail.JobDataMap.GetInt("TokenId");
        // Scoped dependencies are resolved in a scope for this run only, and that scope is
        // disposed when Execute returns.
        using var scope = _serviceProvider.CreateScope();
        var tokenSchedulerService = scope.ServiceProvider.GetRequiredService<ITokenSchedulerService>();
        await tokenSchedulerService.RefreshTokenAsync(tokenId);
        _logger.LogInformation("Token {tokenId} refreshed and new job will be scheduled.", tokenId);
    }
}
