using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace BRIRITOR.Eclipse.SmartHub.UI.Services
{
    /// <summary>
    /// The signed-in state of this circuit: set by Login once the Server says the sign-in succeeded, cleared by Logout.
    /// </summary>
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// An identity with no authentication type reports IsAuthenticated false, so every circuit
        /// starts signed out.
        /// </summary>
        private ClaimsPrincipal _user = new(new ClaimsIdentity());

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            return Task.FromResult(new AuthenticationState(_user));
        }

        public Task MarkUserAsAuthenticated(string userName)
        {
            // The non-empty authentication type is what makes IsAuthenticated true; the name claim
            // alone would not.
            _user = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, userName)], "Aura OAuth"));
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
            return Task.CompletedTask;
        }

        public void MarkUserAsLoggedOut()
        {
            _user = new ClaimsPrincipal(new ClaimsIdentity());
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }
    }
}
