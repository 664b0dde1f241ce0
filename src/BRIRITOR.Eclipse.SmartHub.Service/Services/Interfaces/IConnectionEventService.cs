/*
 * Event contract for announcing that a server connection's token was refreshed; the event
 * arguments carry that connection's id.
 */
namespace BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;

public interface IConnectionEventService
{
    event EventHandler<TokenRefreshEventArgs> TokenRefreshed;
    void OnTokenRefreshed(int serverConnectionId);
}
public class TokenRefreshEventArgs : EventArgs
{
    public int ServerConnectionId { get; }

    public TokenRefreshEventArgs(int serverConnectionId)
    {
        ServerConnectionId = serverConnectionId;
    }
}
