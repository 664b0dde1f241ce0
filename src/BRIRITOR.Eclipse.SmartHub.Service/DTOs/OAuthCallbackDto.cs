namespace BRIRITOR.Eclipse.SmartHub.Service.DTOs;

/// <summary>
/// The query of the OAuth callback (eclipsesmarthub://oauth_callback?code=…&amp;state=…).
/// </summary>
public class OAuthCallbackDto
{
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// Key of the cached sign-in data; must equal a state returned by SignInAsync.
    /// </summary>
    public string State { get; set; } = string.Empty;
}
