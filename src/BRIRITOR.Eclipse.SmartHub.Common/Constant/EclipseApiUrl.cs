/*
 * Holds fixed strings: the named pipe name, the server API paths, which have no leading slash, and
 * the custom-scheme URI that the OAuth flow redirects back to.
 */
namespace BRIRITOR.Eclipse.SmartHub.Common.Constant;

public static class ClientOAuthConstant
{
    public const string NAMED_PIPE_NAME = "COM.Eclipse.PrintServer-2d1c40b5-b4d5-4b1d-a5d4-10ee2d1d892a";
}

public static class EclipseApiUrl
{
    public const string TokenUrl = "oauth/api/Token";

    public const string HubUrl = "api/hubs";

    public const string PrintQueueUrl = "api/PrintQueues";

    public const string RedirectUri = "eclipsesmarthub://oauth_callback";

    //the endpoint to get user info
    public const string UserInfoUrl = "v2/Api/userinfo";
}
