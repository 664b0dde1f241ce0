/*
 * A SignalR HubException that also carries the id of the server connection the error concerns.
 */
using Microsoft.AspNetCore.SignalR;

namespace BRIRITOR.Eclipse.SmartHub.Server;

[Serializable]
public class SmartHubException : HubException
{
    public int? ServerConnectionId { get; set; }

    public SmartHubException(int serverConnectionId, string message) : base(message)
    {
        ServerConnectionId = serverConnectionId;
    }
}
