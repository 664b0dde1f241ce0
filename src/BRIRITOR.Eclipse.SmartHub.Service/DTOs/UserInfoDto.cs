namespace BRIRITOR.Eclipse.SmartHub.Service.DTOs;

public class UserInfoDto
{
    /// <summary>
    /// Nullable, so a missing company name stays null rather than empty.
    /// </summary>
    public string? CompanyName { get; set; }
}
