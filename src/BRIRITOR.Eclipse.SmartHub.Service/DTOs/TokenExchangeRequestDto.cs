namespace BRIRITOR.Eclipse.SmartHub.Service.DTOs;

/// <summary>
/// The authorization code exchange at the token endpoint.
/// </summary>
public record TokenExchangeRequestDto(string ClientId, string Code, string CodeVerifier)
{
    /// <summary>
    /// Fixed for code exchange and copied into the token request body.
    /// </summary>
    public string GrantType { get; } = "authorization_code";
}
