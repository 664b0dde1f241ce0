/*
 * OnTokenRefreshed raises TokenRefreshed with the given server connection id to any subscribers;
 * with none attached the call does nothing.
 */
using System;
using BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services;

public class ConnectionEventService : IConnectionEventService
{
    public event EventHandler<TokenRefreshEventArgs>? TokenRefreshed;

    public void OnTokenRefreshed(int serverConnectionId)
    {
        TokenRefreshed?.Invoke(this, new TokenRefreshEventArgs(serverConnectionId));
    }
}
