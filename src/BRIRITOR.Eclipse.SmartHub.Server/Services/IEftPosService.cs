/*
 * Contract for carrying out an EFTPOS transaction from a TransactionSignal, returning no result.
 */
using Microsoft.Extensions.Logging;
using BRIRITOR.Eclipse.Shared.Model.SignalModel;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

public interface IEftPosService
{
    Task DoEftPosTransaction(TransactionSignal transRequest);
}
