/*
 * Renders the sidebar: a header with a toggle button that collapses or expands the link list, and
 * one link to the root page. The collapse state lives in one field, read through NavMenuCssClass
 * during rendering. A private logout routine reads the session cookie's value through JavaScript,
 * expires every cookie the page can see, asks the hub to log that session out through
 * SignalRService, marks the user logged out on the custom authentication provider and navigates to
 * the root.
 */
using Serilog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using BRIRITOR.Eclipse.SmartHub.UI.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace BRIRITOR.Eclipse.SmartHub.UI.Shared
{
    [Authorize]
    public class NavMenu : ComponentBase
    {
        #region Injected services

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private SignalRService SignalRService { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        #endregion

        #region Private properties

        /// <summary>
        /// Starts true, so the link list first renders with the collapse class until the toggler is
        /// clicked.
        /// </summary>
        private bool collapseNavMenu = true;

        /// <summary>
        /// Yields collapse or null; with null, the class concatenation below gives "
        /// nav-scrollable" with a leading space, and when collapsed gives "collapse
        /// nav-scrollable".
        /// </summary>
        private string NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sidebar");
            builder.AddAttribute(2, "b-nyjyz6a0th");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "top-row");
            builder.AddAttribute(5, "b-nyjyz6a0th");
            builder.AddMarkupContent(6, "<div class=\"logo-container\" b-nyjyz6a0th><img src=\"/assets/briritor-logo.png\" alt=\"Eclipse Logo\" class=\"logo\" b-nyjyz6a0th>\r\n            <a class=\"navbar-brand\" href b-nyjyz6a0th>Eclipse SmartHub</a></div>\r\n        ");
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "title", "Navigation menu");
            builder.AddAttribute(9, "class", "navbar-toggler");
            // Clicking flips collapseNavMenu; an event callback re-renders the component
            // afterward, so the class changes without an explicit StateHasChanged.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.AddAttribute(11, "b-nyjyz6a0th");
            builder.AddMarkupContent(12, "<i class=\"bi bi-list\" b-nyjyz6a0th></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n\r\n    ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", NavMenuCssClass + " nav-scrollable");
            builder.AddAttribute(16, "b-nyjyz6a0th");
            builder.OpenElement(17, "nav");
            builder.AddAttribute(18, "class", "flex-column");
            builder.AddAttribute(19, "b-nyjyz6a0th");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "nav-item");
            builder.AddAttribute(22, "b-nyjyz6a0th");
            builder.OpenComponent<NavLink>(23);
            builder.AddComponentParameter(24, "class", "nav-link");
            builder.AddComponentParameter(25, "href", "");
            // An empty href with NavLinkMatch.All marks the link active only when the current URL
            // is exactly the base address, not for any sub-path.
            builder.AddComponentParameter(26, "Match", NavLinkMatch.All);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(link =>
            {
                link.AddMarkupContent(28, "<i class=\"bi bi-hdd-network me-3\" b-nyjyz6a0th></i>\r\n                    ");
                link.AddMarkupContent(29, "<span b-nyjyz6a0th>Server Connections</span>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #region Private methods
        
        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }

        /// <summary>
        /// The order matters: the session value is read first because the next script wipes the
        /// cookies, and the hub logout then uses the value read before clearing.
        /// </summary>
        private async void logout()
        {
            // The script returns the bz_session cookie's value, or an empty string when that
            // cookie is absent, in which case the hub receives an empty string.
            var authState = await JSRuntime.InvokeAsync<string>("eval", @"
                (function() {
                    const cookies = document.cookie.split(';');
                    for (let cookie of cookies) {
                        const [name, value] = cookie.trim().split('=');
                        if (name === 'bz_session') {
                            return value;
                        }
                    }
                    return '';
                })()
            ");

            // Each cookie name is rewritten with an empty value and a past expiry at path /, which
            // makes the browser delete the cookies stored under that path.
            await JSRuntime.InvokeVoidAsync("eval", @"
                (function() {
                    const cookies = document.cookie.split(';');
                    for (let cookie of cookies) {
                        const [name] = cookie.trim().split('=');
                        document.cookie = `${name}=; expires=Thu, 01 Jan 1970 00:00:00 UTC; path=/;`;
                    }
                })()
            ");

            // The hub logout and navigation happen only when the registered provider is the custom
            // type; otherwise the cookies are cleared and nothing else follows.
            var authProvider = AuthenticationStateProvider as CustomAuthenticationStateProvider;
            if (authProvider != null)
            {
                // Logout logs and returns false on failure instead of throwing, so the local
                // logout below goes ahead either way.
                await SignalRService.Logout(authState);
                authProvider?.MarkUserAsLoggedOut();
                // Client-side navigation to the root without a full reload, adding a history entry
                // rather than replacing the current one.
                Navigation.NavigateTo("/", false, false);
            }
        }

        #endregion
    }
}
