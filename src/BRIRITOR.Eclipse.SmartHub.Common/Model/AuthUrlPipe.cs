/*
 * Pairs an authorization URL with its OAuth state value in a positional record.
 */
namespace BRIRITOR.Eclipse.SmartHub.Common.Model;

public record AuthUrlPipe(string AuthUrl, string State);
