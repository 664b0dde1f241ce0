namespace BRIRITOR.Eclipse.SmartHub.Service.DTOs;

/// <summary>
/// The token endpoint's answer (snake_case JSON: access_token, refresh_token, expires_in, token_type).
/// </summary>
public class TokenResponseDto
{
    /// <summary>
    /// Stays empty when the JSON omits the field; the service maps these into an AuthToken.
    /// </summary>
    public string AccessToken { get; set; } = string.Empty;

    public string RefreshToken { get; set; } = string.Empty;

    /// <summary>Lifetime of the access token, in seconds.</summary>
    public int ExpiresIn { get; set; }

    public string TokenType { get; set; } = string.Empty;
}
