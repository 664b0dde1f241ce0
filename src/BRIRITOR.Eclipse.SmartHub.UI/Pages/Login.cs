/*
 * Runs the sign-in page: a form collects a server URL, and submitting it asks the SignalR hub to
 * start sign-in, which returns a state value and an authorization URL. The state goes into a
 * bz_session cookie and the URL into a baseUrl cookie, then the browser is sent to the
 * authorization URL. On first render after returning, both cookies are read back, the URL field is
 * prefilled and the state is checked with the server. Depending on that answer the user goes home,
 * goes to the access-denied page with an error message, or stays on the form. The hub connection
 * started at initialisation is shared by submit and this check.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

namespace BRIRITOR.Eclipse.SmartHub.UI.Pages
{
    /// <summary>
    /// AllowAnonymous takes precedence over Authorize, so the page can be reached before sign-in;
    /// it is served at /login inside LoginLayout.
    /// </summary>
    [Authorize]
    [AllowAnonymous]
    [Layout(typeof(LoginLayout))]
    [Route("/login")]
    public class Login : ComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject]
        private SignalRService SignalRService { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Inject]
        private NavigationManager Navigation { get; set; } = null!;

        /// <summary>
        /// Model of the EditForm; serverUrl is filled by typing or, after the first render, from
        /// the baseUrl cookie.
        /// </summary>
        private Credential _credential = new Credential();
        private ClaimsPrincipal _currentUser = new ClaimsPrincipal(new ClaimsIdentity());
        /// <summary>
        /// True while a stored state is being checked; it shows the overlay and disables both the
        /// input and the button.
        /// </summary>
        private bool _isAuthenticating = false;
        /// <summary>
        /// A null or empty value hides the alert block.
        /// </summary>
        private string? _errorMessage;


        /// <summary>
        /// Form model; only serverUrl is bound to an input in this page.
        /// </summary>
        public class Credential
        {
            public string serverUrl { get; set; } = "";
            public string Password { get; set; } = "";
        }

        /// <summary>
        /// The numeric sequence arguments are fixed per call site so the renderer can match
        /// elements between renders; the output order is overlay, header, optional alert, then
        /// form.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "login-card");
            builder.AddAttribute(2, "b-71owu40x5g");
            if (_isAuthenticating)
            {
                // The overlay covers the card only while _isAuthenticating is true.
                builder.AddMarkupContent(3, "<div class=\"authentication-loading-overlay\" b-71owu40x5g><div class=\"loading-indicator\" b-71owu40x5g><div class=\"spinner-border text-primary\" role=\"status\" b-71owu40x5g><span class=\"visually-hidden\" b-71owu40x5g>Loading...</span></div>\r\n                <p b-71owu40x5g>Verifying authentication...</p></div></div>");
            }
            builder.AddMarkupContent(4, "<div class=\"login-header\" b-71owu40x5g><div class=\"logo-img\" b-71owu40x5g><img src=\"/assets/briritor-logo.png\" alt=\"Eclipse Logo\" class=\"logo\" b-71owu40x5g></div>\r\n        <h1 b-71owu40x5g>Welcome Back</h1>\r\n        <p b-71owu40x5g>Please enter Aura OAuth Authorization URL to continue</p></div>");
            if (!string.IsNullOrEmpty(_errorMessage))
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "alert alert-danger");
                builder.AddAttribute(7, "role", "alert");
                builder.AddAttribute(8, "b-71owu40x5g");
                builder.AddMarkupContent(9, "<i class=\"bi bi-exclamation-triangle me-2\" b-71owu40x5g></i>\r\n            ");
                // AddContent encodes the message as text, unlike the fixed markup around it.
                builder.AddContent(10, _errorMessage);
                builder.CloseElement();
            }
            builder.OpenComponent<EditForm>(11);
            builder.AddComponentParameter(12, "Model", _credential);
            // OnSubmit, not OnValidSubmit, so Authenticate runs on every submit without a
            // validation step deciding first.
            builder.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(Authenticate)));
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenElement(15, "div");
                formBuilder.AddAttribute(16, "class", "form-group");
                formBuilder.AddAttribute(17, "b-71owu40x5g");
                formBuilder.OpenComponent<InputText>(18);
                formBuilder.AddComponentParameter(19, "class", "form-control");
                formBuilder.AddComponentParameter(20, "id", "auraUrl");
                formBuilder.AddComponentParameter(21, "placeholder", "Enter your Aura URL");
                formBuilder.AddComponentParameter(22, "required", true);
                formBuilder.AddComponentParameter(23, "disabled", _isAuthenticating);
                formBuilder.AddComponentParameter(24, "Value", _credential.serverUrl);
                // Writes typed text back into the model; together with ValueExpression below it
                // forms the two-way binding InputText requires.
                formBuilder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
                {
                    _credential.serverUrl = value;
                }));
                // InputText needs this expression to identify the bound field within the
                // EditContext.
                formBuilder.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => _credential.serverUrl));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(27, "\r\n\r\n        ");
                formBuilder.OpenElement(28, "div");
                formBuilder.AddAttribute(29, "class", "form-group");
                formBuilder.AddAttribute(30, "b-71owu40x5g");
                formBuilder.OpenElement(31, "button");
                formBuilder.AddAttribute(32, "type", "submit");
                formBuilder.AddAttribute(33, "id", "login");
                formBuilder.AddAttribute(34, "name", "login");
                formBuilder.AddAttribute(35, "class", "btn btn-primary");
                // Disabling the button while authenticating stops a second submit during the
                // check.
                formBuilder.AddAttribute(36, "disabled", _isAuthenticating);
                formBuilder.AddAttribute(37, "b-71owu40x5g");
                formBuilder.AddMarkupContent(38, "<i class=\"bi bi-box-arrow-in-right me-2\" b-71owu40x5g></i>\r\n                Login to SmartHub\r\n            ");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// A failed start is only logged, so the page still renders; Authenticate later checks the
        /// connection state before using it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await SignalRService.StartAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to start SignalR connection in Login page: {ex.Message}");
            }
        }
        private async Task Authenticate()
        {
            // An empty or whitespace URL ends the submit without any message.
            if (string.IsNullOrWhiteSpace(_credential.serverUrl))
            {
                return;
            }
            // Sign-in is attempted only over a connected hub; any other state falls to the error
            // branch.
            if (SignalRService.HubConnection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                StateHasChanged();

                var apiModel = new ServerConnectionApiModel()
                {
                    ServerUrl = _credential.serverUrl
                };

                _errorMessage = null;
                StateHasChanged();

                // The result holds either Value, with State and AuthUrl, or IsError with an
                // optional ErrorMessage.
                var result = await SignalRService.HubConnection.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync", apiModel, true);
                if (!result.IsError)
                {
                    string state = result.Value.State;
                    // The state cookie is written before leaving the page so OnAfterRenderAsync
                    // can find bz_session when the browser comes back.
                    await StoreStateInSecureCookie(state);
                    await JSRuntime.InvokeVoidAsync("eval", $@"
                        (function() {{
                            const domain = window.location.hostname;
                            const oneYearFromNow = new Date();
                            oneYearFromNow.setFullYear(oneYearFromNow.getFullYear() + 1);
                            document.cookie = 'baseUrl=' + {JsonSerializer.Serialize(_credential.serverUrl)} + '; Path=/; SameSite=Strict; Domain=' + domain + '; Secure; Expires=' + oneYearFromNow.toUTCString();
                        }})();
                        ");
                    // openInCurrentTab is a JavaScript function that must exist on the host page;
                    // it receives the authorization URL from the hub.
                    await JSRuntime.InvokeVoidAsync("openInCurrentTab", result.Value.AuthUrl);
                }
                else
                {
                    // The server's message is preferred; the fixed text is used only when it is
                    // null.
                    _errorMessage = result.ErrorMessage ?? "Failed to initiate authentication. Please try again.";
                    StateHasChanged();
                }
            }
            else
            {
                _errorMessage = "Cannot sign in. SignalR connection is not available.";
            }

        }

        /// <summary>
        /// With no Expires attribute this is a session cookie; Secure means browsers keep it only
        /// over HTTPS, and Domain is the current host name.
        /// </summary>
        private async Task StoreStateInSecureCookie(string state)
        {
            await JSRuntime.InvokeVoidAsync("eval", $@"
                (function() {{
                    const domain = window.location.hostname;
                    document.cookie = 'bz_session=' + {JsonSerializer.Serialize(state)} + '; Path=/; SameSite=Strict; Domain=' + domain + '; Secure';
                }})();
                ");
        }


        /// <summary>
        /// All work happens on the first render only, when JavaScript interop is available; later
        /// renders only call the base method.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Get cookies via JavaScript interop
                string baseUrlCookie = await JSRuntime.InvokeAsync<string>("eval", $@"
                (function() {{
                    const cookies = document.cookie.split(';');
                    for (let cookie of cookies) {{
                        const [name, ...value] = cookie.trim().split('=');
                        if (name === 'baseUrl') {{
                            return value.join('=');
                        }}
                    }}
                    return '';
                }})()
            ");

                // Set baseUrl to the credential model if it exists
                if (!string.IsNullOrEmpty(baseUrlCookie))
                {
                    // Prefills the URL field with the value stored by an earlier sign-in.
                    _credential.serverUrl = baseUrlCookie;
                    StateHasChanged();
                }

                // An empty result means no sign-in is pending; the empty string is still passed to
                // IsServerAuthenticated below.
                string stateCookie = await JSRuntime.InvokeAsync<string>("eval", $@"
                (function() {{
                    const cookies = document.cookie.split(';');
                    for (let cookie of cookies) {{
                        const [name, value] = cookie.trim().split('=');
                        if (name === 'bz_session') {{
                            return value;
                        }}
                    }}
                    return '';
                }})()
            ");

                //Check if the state is not empty, if so, assume a user is being authenticated
                if (!string.IsNullOrEmpty(stateCookie))
                {
                    // Shows the overlay while the server check is awaited.
                    _isAuthenticating = true;
                    StateHasChanged();
                }

                // Verify authentication state with server
                var authResult = await SignalRService.IsServerAuthenticated(stateCookie);
                // On success, client auth state is updated before navigating home so the home page
                // sees an authenticated user.
                if (authResult.IsAuthenticated)
                {
                    // User is authenticated server-side, update client-side auth state
                    var customAuthProvider = AuthenticationStateProvider as CustomAuthenticationStateProvider;
                    if (customAuthProvider != null)
                    {
                        // Runs only when the injected provider is
                        // CustomAuthenticationStateProvider; otherwise navigation happens without
                        // updating it.
                        await customAuthProvider.MarkUserAsAuthenticated("JohnDoe");
                    }

                    // Now redirect to home
                    Navigation.NavigateTo("/", forceLoad: false, replace: false);
                }
                else if (!string.IsNullOrEmpty(authResult.ErrorMessage))
                {
                    // Handle 403 Forbidden - show access denied page
                    if (authResult.StatusCode == 403)
                    {
                        // A 403 leads to the access-denied page instead of an inline alert.
                        _isAuthenticating = false;
                        // Clean up the error message - extract actual error from JSON if present
                        string displayMessage = authResult.ErrorMessage ?? "Access denied";

                        // Try to extract meaningful error message from JSON response
                        try
                        {
                            // Look for the JSON part of the error message
                            string jsonPart = displayMessage;
                            // Example: for "Forbidden: {\"Message\":\"No access\"}" the brace is
                            // at index 11, so parsing starts there. At index 0 the whole text is
                            // parsed, and with no brace the parse usually throws and the raw text
                            // is kept.
                            int jsonStart = displayMessage.IndexOf('{');
                            if (jsonStart > 0)
                            {
                                jsonPart = displayMessage.Substring(jsonStart);
                            }

                            // Any parse failure is caught below, leaving displayMessage as it was.
                            using var doc = System.Text.Json.JsonDocument.Parse(jsonPart);
                            var root = doc.RootElement;

                            // Try to get the first error message from the Errors array
                            if (root.TryGetProperty("Errors", out var errors) &&
                                errors.ValueKind == System.Text.Json.JsonValueKind.Array &&
                                errors.GetArrayLength() > 0)
                            {
                                // Only the first entry of Errors is shown; later ones are ignored.
                                var firstError = errors[0];
                                if (firstError.TryGetProperty("Message", out var message))
                                {
                                    displayMessage = message.GetString() ?? displayMessage;
                                }
                            }
                            // Fall back to top-level Message
                            else if (root.TryGetProperty("Message", out var topMessage))
                            {
                                // Used only when Errors is missing, not an array or empty.
                                displayMessage = topMessage.GetString() ?? displayMessage;
                            }
                        }
                        catch
                        {
                            // If parsing fails, use the original message
                        }

                        // Encrypt the error message before passing to access-denied page
                        try
                        {
                            // Encrypts the message with the named pipe key; the ciphertext is
                            // escaped so it fits in a query string value.
                            var key = BRIRITOR.Eclipse.SmartHub.Common.Helpers.AppProtection.GetNamedPipeKey();
                            var encryptedError = BRIRITOR.Eclipse.SmartHub.Common.Helpers.EncryptionService.EncryptResourceObjectId(displayMessage, key);
                            var encodedError = Uri.EscapeDataString(encryptedError);
                            // a full load, so DecryptQueryStringMiddleware gets the request
                            Navigation.NavigateTo($"/access-denied?error={encodedError}", forceLoad: true, replace: false);
                        }
                        catch
                        {
                            // Fallback: if encryption fails, pass plain message encoded
                            var encodedError = Uri.EscapeDataString(displayMessage);
                            // If getting the key or encrypting throws, the readable message is
                            // sent instead, escaped the same way.
                            Navigation.NavigateTo($"/access-denied?error={encodedError}", forceLoad: false, replace: false);
                        }
                        // Returning here skips the generic error branch and the base call at the
                        // end.
                        return;
                    }
                    
                    // Handle other errors
                    _errorMessage = "Failed to authenticate. Please try again.";
                    // Any other error message shows a fixed text rather than the server's text.
                    _isAuthenticating = false;
                    StateHasChanged();
                }
                else
                {
                    // No success and no error message: the overlay is cleared and the form stays
                    // usable.
                    _isAuthenticating = false;
                    StateHasChanged();
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }
    }
}
