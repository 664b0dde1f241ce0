/*
 * Contract for client sign-in to a server connection: starting sign-in, which can yield an auth
 * URL, completing the OAuth callback, signing out by server id, and reporting authentication
 * state.
 */
using ErrorOr;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Service.DTOs;

namespace BRIRITOR.Eclipse.SmartHub.Service.Services.Interfaces;
public interface IClientAuthenticationService
{
    bool IsAuthenticated { get; }

    Task<ErrorOr<Success>> HandleAuthenticationAsync(OAuthCallbackDto oAuthCallbackDto);
    Task<ErrorOr<AuthUrlPipe>> SignInAsync(ServerConnectionApiModel svConnection, bool isAuthenticateOnly = false);
    Task SignOutAsync(string serverId);
}
