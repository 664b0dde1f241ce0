namespace BRIRITOR.Eclipse.Shared.Model;

/// <summary>
/// Either key set may be null, so check before reading its members.
/// </summary>
public class SystemAppKey
{
    public AppKey? Current { get; set; }

    public AppKey? Previous { get; set; }
}

/// <summary>
/// Every member but V is a nullable string, so a partly filled key set still deserializes.
/// </summary>
public class AppKey
{
    // this is the system's version
    public int V { get; set; }

    // this is the system's encryption key
    public string? U_E_K { get; set; }

    // this is the system key
    public string? R_Id_A { get; set; }

    // this is the SE AES token
    public string? AS_SE_A { get; set; }

    // this is the UI encrypted SE token
    public string? U_S_S { get; set; }

    // this is the App Param SE token
    public string? AS_PRAM_SS { get; set; }

    // this is the Pub key
    public string? A_PUB_K_R2 { get; set; }

    // this is the Pri key
    public string? A_PR_K_R2 { get; set; }

    // this is the Pub key
    public string? A_PUB_K_R4 { get; set; }

    // this is the Pri key
    public string? A_PR_K_R4 { get; set; }

    // this is the SE Pub key
    public string? AS_PUB_K_R2 { get; set; }

    // this is the SE Pri key
    public string? AS_PR_K_R2 { get; set; }

    // this is the JW Encryption Key
    public string? JW_EK { get; set; }

    // this is the JW Signing Key
    public string? JW_SK { get; set; }

    // this is the Signing Activation tokens
    public string? DS_Act_S { get; set; }
    /// <summary>
    /// Same activation token group as DS_Act_S above.
    /// </summary>
    public string? DS_Act_D { get; set; }
    public string? DS_Act_P { get; set; }

    // this is the Internal Key
    public string? DS_IntK_D { get; set; }
    /// <summary>
    /// Same internal key group as DS_IntK_D.
    /// </summary>
    public string? DS_IntK_S { get; set; }
    public string? DS_IntK_P { get; set; }

    // this is the Private Key
    public string? DS_PrK_D { get; set; }
    /// <summary>
    /// Same private key group as DS_PrK_D.
    /// </summary>
    public string? DS_PrK_S { get; set; }
    public string? DS_PrK_P { get; set; }

    public string? DS_DEV_UL_BL { get; set; }

    public string? DS_DEV_UL_DMO { get; set; }

    public string? DS_PROD_UL_BL { get; set; }

    public string? OAI { get; set; }

    public string? T { get; set; }

    /// <summary>
    /// The IP address. 
    /// </summary>
    public string? IP { get; set; }
}
