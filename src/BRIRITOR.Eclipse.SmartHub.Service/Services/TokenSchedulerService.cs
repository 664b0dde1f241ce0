/*
 * Keeps OAuth tokens for server connections current by pairing a refresh-token grant with one
 * Quartz job per connection. A refresh loads the stored token and posts a refresh_token request to
 * the connection's server. It then maps the response onto the entity, saves it, and caches the
 * trimmed access token under the connection id. Finally it schedules the next refresh three
 * minutes before the new expiry and raises the refreshed event. When its trigger fires,
 * TokenRefreshJob calls RefreshTokenAsync again, so each successful refresh sets up the next. Job
 * and trigger names come from the connection id, which keeps a single job per connection.
 */
using AutoMapper;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Quartz;
using System.Net;
using System.Text.Json;
using BRIRITOR.Eclipse.SmartHub.Common.Constant;
using BRIRITOR.Eclipse.SmartHub.Service.DTOs;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Background_Jobs;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
using BRIRITOR.Eclipse.SmartHub.Data.Repositories;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services;

public class TokenSchedulerService : ITokenSchedulerService
{
    private readonly ISchedulerFactory _schedulerFactory;
    /// <summary>
    /// Root provider; each operation creates its own scope to resolve the auth token repository, so
    /// this service keeps no repository between calls.
    /// </summary>
    public IServiceProvider Services { get; }
    private readonly ILogger<TokenSchedulerService> _logger;
    private readonly IMapper _mapper;
    private readonly IMemoryCache _cache;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IConnectionEventService _connectionEventService;
    /// <summary>
    /// Offset in seconds applied to the expiry: -180 moves each refresh three minutes earlier, so
    /// an expiry of 12:00:00 UTC gives a trigger at 11:57:00.
    /// </summary>
    private const int REFRESH_TOKEN_TIMER = -3 * 60;
    public TokenSchedulerService(ISchedulerFactory schedulerFactory, ILogger<TokenSchedulerService> logger,
                                    IServiceProvider services, IMapper mapper, IHttpClientFactory httpClientFactory,
                                    IMemoryCache cache, IConnectionEventService connectionEventService)
                                    
    {
        _schedulerFactory = schedulerFactory;
        Services = services;
        _logger = logger;
        _mapper = mapper;
        _httpClientFactory = httpClientFactory;
        _cache = cache;
        _connectionEventService = connectionEventService;
    }
    /// <summary>
    /// Refreshes every stored token once, one after another, and each successful refresh schedules
    /// its own follow-up job. A failure for one connection returns null inside RefreshTokenAsync
    /// and does not stop the rest.
    /// </summary>
    public async Task InitializeTokenSchedulingAsync()
    {
        var scheduler = await _schedulerFactory.GetScheduler();
        using var scope = Services.CreateScope();
        var authTokenRepository = scope.ServiceProvider.GetRequiredService<IAuthTokenRepository>();
        var authTokenList = await authTokenRepository.GetAllAsync();
        foreach (var t in authTokenList)
            await RefreshTokenAsync(t.ServerConnectionId);
    }

    /// <summary>
    /// A null scheduler is replaced by the factory's scheduler. If the job already exists, only its
    /// trigger is replaced with a new start time, and the job keeps its TokenId data; otherwise a
    /// new job and trigger are registered. Each trigger has only a start time, so it fires once.
    /// </summary>
    public async Task ScheduleTokenRefreshAsync(IScheduler? scheduler, int serverConnId, DateTime expiredTime)
    {
        scheduler ??= await _schedulerFactory.GetScheduler();

        var jobId = new JobKey($"TokenRefreshJob-{serverConnId}");
        if (await scheduler.CheckExists(jobId))
        {
            var triggerKey = new TriggerKey($"TokenRefreshTrigger-{serverConnId}");
            var trigger = TriggerBuilder.Create()
                .WithIdentity(triggerKey)
                .StartAt(expiredTime.AddSeconds(REFRESH_TOKEN_TIMER))
                .Build();

            await scheduler.RescheduleJob(triggerKey, trigger);
        }
        else
        {
            var jobDetail = JobBuilder.Create<TokenRefreshJob>()
                .WithIdentity($"TokenRefreshJob-{serverConnId}")
                .UsingJobData("TokenId", serverConnId)
                .Build();
            var trigger = TriggerBuilder.Create()
                .WithIdentity($"TokenRefreshTrigger-{serverConnId}")
                .StartAt(expiredTime.AddSeconds(REFRESH_TOKEN_TIMER))
                .Build();
            await scheduler.ScheduleJob(jobDetail, trigger);
        }
        _logger.LogInformation("Scheduled refresh job for token {serverConnId} at {refreshAt}", serverConnId, expiredTime.AddSeconds(REFRESH_TOKEN_TIMER));
    }
    /// <summary>
    /// Quartz's DeleteJob also removes the job's triggers; when no job exists for the connection,
    /// nothing happens.
    /// </summary>
    public async Task DeleteTokenRefreshAsync(int serverConnectionId)
    {
        var scheduler = await _schedulerFactory.GetScheduler();
        var jobId = new JobKey($"TokenRefreshJob-{serverConnectionId}");
        if (await scheduler.CheckExists(jobId))
        {
            await scheduler.DeleteJob(jobId);
            _logger.LogInformation("Deleted refresh job for token {serverId}", serverConnectionId);
        }
    }

    /// <summary>
    /// Returns the trimmed new access token, or null on failure: no token record, a non-200 status,
    /// an unusable response, a missing expiry, or an exception. An exception is logged, not
    /// rethrown. When null is returned, this call schedules no further refresh.
    /// </summary>
    public async Task<string?> RefreshTokenAsync(int serverConnectionId)
    {
        try
        {
            using var scope = Services.CreateScope();
            var authTokenRepository = scope.ServiceProvider.GetRequiredService<IAuthTokenRepository>();
            var authTokenOut = await authTokenRepository.GetByConnIdAsync(serverConnectionId);
            if (authTokenOut.IsError)
            {
                _logger.LogWarning("Cannot refresh token: " + authTokenOut.Errors.First().Description);
                return null;
            }
            var authToken = authTokenOut.Value;

            // The HTTP client comes from ClientAuthenticationService's helper for the connection's
            // server URL, and the request uses the same client id as that service.
            var httpClient = ClientAuthenticationService.CreateAuthHttpClient(authToken.ServerConnection.ServerUrl, _httpClientFactory);
            var requestBody = new StringContent(
            JsonSerializer.Serialize(new
            {
                client_id = ClientAuthenticationService.ClientId,
                grant_type = "refresh_token",
                refresh_token = authToken.RefreshToken
            }), System.Text.Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(EclipseApiUrl.TokenUrl, requestBody);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                _logger.LogError("Token refresh failed with status code: {StatusCode}", response.StatusCode);
                return null;
            }
            var resContent = await response.Content.ReadAsStringAsync();
            // Snake_case lower naming lets JSON fields such as expires_in and access_token bind to
            // the DTO's PascalCase properties.
            var tokenResponse = JsonSerializer.Deserialize<TokenResponseDto>(resContent, new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower
            });
            if (tokenResponse == null || tokenResponse.AccessToken == null)
            {
                _logger.LogError("Failed to deserialize refresh token response");
                return null;
            }
            // Maps into the loaded entity in place, so the tracked record is updated. The profile
            // sets ExpiredAt to now plus expires_in minus 15 seconds and trims the refresh token.
            authToken = _mapper.Map<TokenResponseDto, BRIRITOR.Eclipse.SmartHub.Data.Entities.AuthToken>(tokenResponse, authToken);

            await authTokenRepository.AddOrUpdate(authToken);
            // Keyed by the int connection id, with no expiry options; this overwrites the access
            // token cached for that connection.
            _cache.Set(authToken.ServerConnectionId, tokenResponse.AccessToken.Trim());
            _logger.LogInformation("Token refresh successful for serverConn ID: {serverId}", authToken.ServerConnectionId);
            var scheduler = await _schedulerFactory.GetScheduler();
            // At this point the token is already saved and cached, but in this branch no job is
            // scheduled, no event is raised, and the method returns null.
            if (authToken.ExpiredAt == null)
            {
                _logger.LogWarning("Token expiration time is null, set it to default interval: 10 mins");
                return null;
            }
            // For example, with expires_in 3600, ExpiredAt is refresh time plus 3585 seconds, and
            // the trigger fires at refresh time plus 3405 seconds.
            await ScheduleTokenRefreshAsync(scheduler, authToken.ServerConnectionId, authToken.ExpiredAt ?? DateTime.UtcNow.AddMinutes(10));

            // Listeners are notified only after the new token is stored and cached and the next
            // run is scheduled.
            _connectionEventService.OnTokenRefreshed(serverConnectionId);

            return tokenResponse.AccessToken.Trim();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during token refresh for serverConn ID: {serverId}", serverConnectionId);
            return null;
        }
    }

}
