/*
 * Describes a signal message that carries a request type with transaction and print details.
 * Nested objects start as new instances and strings start empty.
 */
using System.Text.Json;

using BRIRITOR.Eclipse.Shared.Extensions;

namespace BRIRITOR.Eclipse.Shared.Model.SignalModel;

public class ConnectionSignal
{
    public string RequestType { get; set; } = string.Empty;

    public TransactionSignal Trans { get; set; } = new();

    public PrintSignal Print { get; set; } = new();
}

public class TransactionSignal
{
    public int Id { get; set; }

    public decimal Amount { get; set; }
}

public class PrintSignal
{
    public string? PrinterName { get; set; } = string.Empty;

    public string Url { get; set; } = string.Empty;
}
