// Stand-in for an Aura server: what it has issued and what the connected SmartHubs told it.
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace AuraServer;

public class AuraState
{
    /// <summary>Authorization codes with the PKCE challenge they were issued for.</summary>
    public ConcurrentDictionary<string, string> Codes { get; } = new();
    public ConcurrentDictionary<string, bool> RefreshTokens { get; } = new();
    /// <summary>Access tokens with the time they expire.</summary>
    public ConcurrentDictionary<string, DateTime> AccessTokens { get; } = new();
    public ConcurrentDictionary<string, byte[]> Documents { get; } = new();
    public ConcurrentDictionary<string, string> PresignedDocuments { get; } = new();

    /// <summary>Connected SmartHubs by hub connection id: the ApiClientServer JSON they reported.</summary>
    public ConcurrentDictionary<string, ReportedServer> SmartHubs { get; } = new();

    public ConcurrentQueue<Received> Received { get; } = new();

    private int _lastJobId;

    public int NextJobId() => Interlocked.Increment(ref _lastJobId);

    public static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
}

public record ReportedServer(string? PCName, string? ServerName, string? ServerUrl, List<ReportedPrinter> Printers);

public record ReportedPrinter(string? ClientDeviceName, string? DeviceStatus, string? DeviceId, bool IsHidden);

/// <summary>A message a SmartHub sent back: a job update, a response or a deletion.</summary>
public record Received(DateTime At, string Kind, string ConnectionId, string? RequestId, string? Message);
