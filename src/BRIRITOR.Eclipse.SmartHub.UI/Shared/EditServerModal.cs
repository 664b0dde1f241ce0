/*
 * Renders a modal dialog for editing a server connection's URL and name, built directly with
 * RenderTreeBuilder. The edited object is the server parameter itself: the inputs' change
 * callbacks write straight into it, so the parent's instance holds edits before any save. A valid
 * submit hands that same object to OnSaveChanges, while the close button and Cancel raise OnClose.
 * A third button calls the hub's SignInAsync over the shared SignalRService connection and, on
 * success, navigates the browser to the returned authorization URL, showing a spinner while the
 * call runs.
 */
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

namespace BRIRITOR.Eclipse.SmartHub.UI.Shared
{
    [Authorize]
    public class EditServerModal : ComponentBase
    {
        #region Injected Service

        [Inject]
        NavigationManager Navigation { get; set; }

        [Inject]
        IToastService ToastService { get; set; }

        [Inject]
        private SignalRService SignalRService { get; set; }

        [Inject] 
        private IJSRuntime JS { get; set; }

        #endregion

        [Parameter]
        public EventCallback OnClose { get; set; }

        [Parameter]
        public EventCallback<ServerConnectionApiModel> OnSaveChanges { get; set; }

        /// <summary>
        /// Defaults to an empty model so the form can render without a parameter; when the parent
        /// passes one, that instance is changed in place.
        /// </summary>
        [Parameter]
        public ServerConnectionApiModel server { get; set; } = new ServerConnectionApiModel();

        /// <summary>
        /// Holds the last visibility state sent to the script function in TogglePasswordVisibility.
        /// </summary>
        private bool showPassword = false;
        /// <summary>
        /// True only while RedirectToAuthUri is awaiting the hub; it disables the authenticate
        /// button and swaps its content for a spinner.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// The integer passed with each builder call is the sequence number Blazor uses to match
        /// frames between renders, so each position in this method must keep the same number on
        /// every render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The overlay wraps both the dialog and the backdrop added near the end, so the two
            // appear and disappear together when the parent renders or drops this component.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-overlay");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "modal fade show");
            // Inline display:block shows the dialog without a script toggling it, and z-index 1051
            // puts it one step above the backdrop at 1050.
            builder.AddAttribute(4, "style", "display: block; z-index: 1051;");
            builder.AddAttribute(5, "tabindex", "-1");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "modal-dialog modal-dialog-centered");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-header bg-transparent border-0 pt-4 pb-0");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex justify-content-between align-items-center w-100");
            builder.AddMarkupContent(14, "<div><h2 class=\"mb-1\">Edit Server</h2>\r\n                            <p class=\"text-muted mb-0\">Update your server connection details</p></div>\r\n                        ");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "type", "button");
            builder.AddAttribute(17, "class", "btn-close shadow-none");
            // The close X routes to the same OnCancel handler as the Cancel button.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n                ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "modal-body px-4 py-4");
            builder.OpenComponent<EditForm>(22);
            // EditForm builds its EditContext from this model, so validation and field tracking
            // run against this same instance.
            builder.AddComponentParameter(23, "Model", server);
            // OnValidSubmit fires only when validation passes; an invalid submit only shows the
            // messages.
            builder.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSave));
            // ChildContent is a RenderFragment<EditContext>: the outer lambda receives the form's
            // context and returns the fragment that writes the fields through form.
            builder.AddAttribute(25, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Registers data-annotation validation on the EditContext; without it no messages
                // are ever produced and every submit counts as valid.
                form.OpenComponent<DataAnnotationsValidator>(26);
                form.CloseComponent();
                form.AddMarkupContent(27, "\r\n                        ");
                form.OpenElement(28, "div");
                form.AddAttribute(29, "class", "alert alert-danger");
                form.AddAttribute(30, "role", "alert");
                // The alert box is hidden while the context holds no messages, so an empty red box
                // does not show before the first validation.
                form.AddAttribute(31, "hidden", !context.GetValidationMessages().Any());
                form.OpenComponent<ValidationSummary>(32);
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(33, "\r\n\r\n                        ");

                form.OpenElement(34, "div");
                form.AddAttribute(35, "class", "mb-4");
                form.AddMarkupContent(36, "<label for=\"serverUrl\" class=\"form-label\"><i class=\"bi bi-link me-2\"></i>Server URL\r\n                            </label>\r\n                            ");
                form.OpenComponent<InputText>(37);
                form.AddComponentParameter(38, "id", "serverUrl");
                form.AddComponentParameter(39, "class", "form-control");
                form.AddComponentParameter(40, "placeholder", "Enter server URL");
                // Value, ValueChanged and ValueExpression together are what @bind-Value expands
                // to; the expression tells InputText which field its validation messages belong
                // to.
                form.AddComponentParameter(41, "Value", server.ServerUrl);
                // Writes into the parameter object on each change, so the parent's instance keeps
                // these edits even if the dialog is then cancelled.
                form.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => server.ServerUrl = value));
                form.AddComponentParameter(43, "ValueExpression", (Expression<Func<string>>)(() => server.ServerUrl));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(44, "\r\n\r\n                        ");

                form.OpenElement(45, "div");
                form.AddAttribute(46, "class", "mb-4");
                form.AddMarkupContent(47, "<label for=\"serverName\" class=\"form-label\"><i class=\"bi bi-server me-2\"></i>Server Name\r\n                            </label>\r\n                            ");
                form.OpenComponent<InputText>(48);
                form.AddComponentParameter(49, "id", "serverName");
                form.AddComponentParameter(50, "class", "form-control");
                form.AddComponentParameter(51, "placeholder", "Enter server name");
                form.AddComponentParameter(52, "Value", server.ServerName);
                form.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => server.ServerName = value));
                form.AddComponentParameter(54, "ValueExpression", (Expression<Func<string>>)(() => server.ServerName));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(55, "\r\n\r\n                        ");

                form.OpenElement(56, "div");
                form.AddAttribute(57, "class", "d-flex gap-2 justify-content-end");
                form.OpenElement(58, "button");
                // Type button keeps Cancel from submitting the form and triggering validation.
                form.AddAttribute(59, "type", "button");
                form.AddAttribute(60, "class", "btn btn-light px-4");
                form.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                form.AddContent(62, "Cancel");
                form.CloseElement();
                form.AddMarkupContent(63, "\r\n                            ");
                form.OpenElement(76, "button");
                // Type submit makes this button run EditForm's validation and, when that passes,
                // OnSave.
                form.AddAttribute(77, "type", "submit");
                form.AddAttribute(78, "class", "btn btn-primary px-4");
                form.AddContent(79, "Save");
                form.CloseElement();
                form.AddMarkupContent(80, "\r\n                            ");
                form.OpenElement(64, "button");
                form.AddAttribute(65, "type", "button");
                form.AddAttribute(66, "class", "aura-btn px-4");
                // Wrapped in a lambda so the current Navigation is passed at click time; type
                // button keeps this from submitting the form.
                form.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RedirectToAuthUri(Navigation)));
                // Disabled while a sign-in call is in flight, so repeated clicks do not start
                // overlapping hub calls.
                form.AddAttribute(68, "disabled", isLoading);
                if (isLoading)
                {
                    form.AddMarkupContent(69, "<span class=\"spinner-border spinner-border-sm me-2\" role=\"status\" aria-hidden=\"true\"></span>\r\n                                    ");
                    form.AddMarkupContent(70, "<span>Processing...</span>");
                }
                else
                {
                    form.AddMarkupContent(71, "<i class=\"bi bi-shield-lock me-2\"></i>\r\n                                    ");
                    form.AddMarkupContent(72, "<span>Authenticate</span>");
                }
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The backdrop sits at z-index 1050, one below the dialog.
            builder.AddMarkupContent(73, "\r\n    <div class=\"modal-backdrop fade show\" style=\"z-index: 1050;\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(74, "\r\n\r\n");
            // Plain style block rendered with the dialog; its rules are not scoped, so they apply
            // to every matching element on the page while the modal is present.
            builder.AddMarkupContent(75, "<style>\r\n    .modal-dialog {\r\n        z-index: 1051;\r\n        transform: translateX(135%) !important;\r\n        margin: 0;\r\n        max-width: 500px;\r\n        width: 100%;\r\n    }\r\n\r\n    .modal-content {\r\n        border: none;\r\n        border-radius: 0.25rem;\r\n        box-shadow: 0 10px 30px rgba(0, 0, 0, 0.1);\r\n    }\r\n\r\n    .form-control {\r\n        border: 1px solid #e0e0e0;\r\n        border-radius: 0.25rem;\r\n        padding: 0.5rem 0.75rem;\r\n        transition: all 0.2s;\r\n    }\r\n\r\n    .form-control:focus {\r\n        border-color: #6ec3ef;\r\n        box-shadow: 0 0 0 3px rgba(110, 195, 239, 0.25);\r\n    }\r\n\r\n    .input-group .form-control {\r\n        border-end-end-radius: 0;\r\n        border-start-end-radius: 0;\r\n    }\r\n\r\n    .input-group .btn {\r\n        border-start-start-radius: 0;\r\n        border-end-start-radius: 0;\r\n    }\r\n\r\n    .aura-btn {\r\n        background-color: #6ec3ef;\r\n        border: none;\r\n        color: white;\r\n        border-radius: 0.25rem;\r\n        transition: all 0.2s;\r\n    }\r\n\r\n    .aura-btn:hover {\r\n        background-color: #5ab0dc;\r\n        color: white;\r\n        transform: translateY(-1px);\r\n    }\r\n\r\n    .aura-btn:active {\r\n        transform: translateY(0);\r\n    }\r\n\r\n    .btn-light {\r\n        background-color: #f8f9fa;\r\n        border: 1px solid #e0e0e0;\r\n        border-radius: 0.25rem;\r\n    }\r\n\r\n    .btn-light:hover {\r\n        background-color: #e9ecef;\r\n    }\r\n\r\n    .modal-backdrop {\r\n        background-color: rgba(0, 0, 0, 0.3);\r\n    }\r\n</style>");
        }

        private async Task OnCancel()
        {
            // Raising OnClose leaves hiding the modal to the parent.
            await OnClose.InvokeAsync();
        }

        private async Task OnSave()
        {
            // Passes the same instance that the inputs have been editing.
            await OnSaveChanges.InvokeAsync(server);
        }

        private async Task TogglePasswordVisibility()
        {
            showPassword = !showPassword;
            // Calls a JavaScript function by name with an element id and the new state; the call
            // throws if the page defines no such function.
            await JS.InvokeVoidAsync("togglePasswordVisibility", "token", showPassword);
        }

        /// <summary>
        /// Proceeds only when the shared connection is already Connected and does not start it,
        /// unlike the calls inside SignalRService. The hub gets the server model and false; an
        /// error result shows a toast, and success navigates to the returned URL.
        /// </summary>
        private async Task RedirectToAuthUri(NavigationManager navigation)
        {
            if (SignalRService.HubConnection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                try
                {
                    isLoading = true;
                    // The method name and argument list must match the hub's signature; the result
                    // carries either an error message or a value holding AuthUrl.
                    var authResponse = await SignalRService.HubConnection.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync", server, false);
                    // IsError is checked before Value is read, so Value is only touched on
                    // success.
                    if (authResponse.IsError)
                        ToastService.ShowError("Sign-in failed. " + authResponse.ErrorMessage);
                    else
                        navigation.NavigateTo(authResponse.Value.AuthUrl);
                }
                catch (Exception ex)
                {
                    // Exception detail goes to the console while the user sees a generic toast.
                    Console.WriteLine($"Sign-in error: {ex.Message}");
                    ToastService.ShowError("Sign-in failed. Please try again.");
                }
                finally
                {
                    // The finally block clears the spinner after success, an error result or an
                    // exception, and StateHasChanged re-renders the button back to Authenticate.
                    isLoading = false;
                    StateHasChanged();
                }
            }
            else
            {
                // Shown for any state other than Connected, including Connecting and Reconnecting.
                ToastService.ShowWarning("Cannot sign in. SignalR connection is not available.");
            }
        }
    }
}
