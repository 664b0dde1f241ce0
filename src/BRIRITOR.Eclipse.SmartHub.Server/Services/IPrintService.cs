/*
 * Contract for listing printer devices and for printing a job for a given server connection, the
 * print call returning a string.
 */
using BRIRITOR.Eclipse.Shared.Model;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Server.Services;

public interface IPrintService
{
    public List<ApiClientDeviceDetail> GetPrinterDetailList();

    public Task<string> PrintDocument(ApiClientJob printJob, ServerConnection serverConnection, CancellationToken cancellationToken = default);
}
