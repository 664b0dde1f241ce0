/*
 * The transaction call only waits one second asynchronously and never reads its signal argument;
 * anything thrown during the wait is logged through the injected logger and rethrown with its
 * original stack.
 */
using Microsoft.Extensions.Logging;
using BRIRITOR.Eclipse.Shared.Model.SignalModel;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

public class EftPosService : IEftPosService
{
    private readonly ILogger<EftPosService> _logger;


    public EftPosService(ILogger<EftPosService> logger)
    {
        _logger = logger;
    }

    public async Task DoEftPosTransaction(TransactionSignal transRequest)
    {
        try
        {
            await Task.Delay(1000);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "EftPosService.DoEftPosTransaction: Exception occurred");
            throw;
        }
    }
}
