/*
 * Wraps each hub method call so that exceptions are logged instead of reaching the calling client.
 * A SmartHubException that carries a server connection id first marks that connection Failed
 * through the connection service, with the exception message. The log entry then depends on
 * whether that update succeeded. Any other exception is logged with its stack. In every failure
 * case the invocation returns null.
 */
using ErrorOr;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Server.Services;

namespace BRIRITOR.Eclipse.SmartHub.Server.Filters;

public class GlobalExceptionHubFilter : IHubFilter
{
    private readonly ILogger<GlobalExceptionHubFilter> _logger;
    private readonly IServerConnectionService _serverConnectionService;

    public GlobalExceptionHubFilter(ILogger<GlobalExceptionHubFilter> logger, IServerConnectionService serverConnectionService)
    {
        _logger = logger;
        _serverConnectionService = serverConnectionService;
    }

    public async ValueTask<object?> InvokeMethodAsync(
       HubInvocationContext invocationContext,
       Func<HubInvocationContext, ValueTask<object?>> next)
    {
        try
        {
            return await next(invocationContext);
        }
        catch (SmartHubException ex)
        {
            if (ex.ServerConnectionId != null)
            {
                // The null check above guarantees the nullable id has a value before the cast.
                var updateResult = await _serverConnectionService.UpdateConnection(
                    (int)ex.ServerConnectionId,
                    ex.Message,
                    ConnectionStatus.Failed
                );

                // On success the log names the connection id. On failure the original message and
                // the first update error are logged separately, so the cause of the failed update
                // is not lost.
                updateResult.Switch(
                    success => _logger.LogError("SmartHubExceptionId: {ServerConnectionId} - SmartHubException: {Message}",
                        ex.ServerConnectionId, ex.Message),
                    error =>
                    {
                        _logger.LogError("SmartHubException: {Message}", ex.Message);
                        _logger.LogError("SmartHubException: {Description}", error.FirstOrDefault().Description);
                    }
                );
            }
            else
            {
                _logger.LogError("SmartHubException: {Message}", ex.Message);
            }

            // The exception is swallowed here, so the invoking client gets null as the method
            // result rather than an error.
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error in hub invocation");
            return null;
        }
    }
}
