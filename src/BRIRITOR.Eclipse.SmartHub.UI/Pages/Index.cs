/*
 * A signed-in Blazor page at the root route that lists the configured server connections as cards
 * and lets the user add, sync, re-login to or delete each one, or log out. On load it starts a
 * one-second re-render timer, fetches the server list from BlazorService, and attaches two
 * handlers to the shared SignalR hub connection. The handlers keep the list, a per-server status
 * table and a per-server latest-job table up to date. Cards show "Updating..." for three seconds
 * after any status change, and the timer's re-renders let that label expire. Edit and delete
 * confirmations are modal components shown by boolean flags; disposal detaches only this page's
 * hub handlers and stops the timer.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using System.Text.Json;
using BRIRITOR.Eclipse.SmartHub.Common;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.UI.Data;
using BRIRITOR.Eclipse.SmartHub.UI.Services;
using BRIRITOR.Eclipse.SmartHub.UI.Shared;

namespace BRIRITOR.Eclipse.SmartHub.UI.Pages
{
    [Authorize]
    [Route("/")]
    public class Index : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private IToastService ToastService { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private BlazorService blazorService { get; set; }
        [Inject] 
        private SignalRService SignalRService { get; set; }
        /// <summary>
        /// The model handed to EditServerModal; it starts as an empty instance so the modal
        /// parameter is never null.
        /// </summary>
        private ServerConnectionApiModel serverToEdit = new ServerConnectionApiModel();
        /// <summary>
        /// Working list that hub updates and lookups by id operate on; it is null until
        /// RefreshServerDetails first completes.
        /// </summary>
        private List<ServerConnectionApiModel> serverDetails;
        /// <summary>
        /// Copy of serverDetails that the render loop enumerates; while it is null the page shows a
        /// loading spinner instead of cards.
        /// </summary>
        private List<ServerConnectionApiModel>? serverDetailsReader;
        private HubConnection? hubConnection;
        private bool showEditModal = false;
        private bool showDeleteModal = false;
        private bool isDeleting = false;
        private ServerConnectionApiModel? serverToDelete;
        /// <summary>
        /// Latest known status per server id, with the UTC time it was recorded; GetDisplayStatus
        /// uses that time to show "Updating..." for three seconds.
        /// </summary>
        private Dictionary<int, (string Status, DateTime LastUpdate)> serverStatuses = new();
        private System.Timers.Timer? statusUpdateTimer;
        /// <summary>
        /// Subscriptions returned by HubConnection.On, kept so DisposeAsync can detach just these
        /// handlers from the shared connection.
        /// </summary>
        private readonly List<IDisposable> hubHandlers = new();
        /// <summary>
        /// Most recent job update per server id, filled only by the ReceiveJobUpdate hub handler; a
        /// card shows a Last Job row only when its id has an entry.
        /// </summary>
        private Dictionary<int, JobInfo> latestJobs = new();

        /// <summary>
        /// Shape that incoming job update JSON is deserialized into; System.Text.Json matches
        /// property names case-sensitively by default, so the JSON keys must match these names
        /// exactly.
        /// </summary>
        public class JobInfo
        {
            public string JobId { get; set; } = string.Empty;
            public string PrinterName { get; set; } = string.Empty;
            public string Status { get; set; } = string.Empty;
            public DateTime Timestamp { get; set; }
            public string? ErrorMessage { get; set; }
        }

        /// <summary>
        /// Builds the markup by hand: a title, a header with Add and Logout buttons, the card grid
        /// or a spinner, and then whichever modal flags are set. The sequence numbers must stay
        /// fixed per call site so the diffing can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Eclipse SmartHub")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-fluid");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex justify-content-between align-items-center mb-4 header");
            builder.AddMarkupContent(8, "<div class=\"title\"><h1 class=\"mb-2\">Server Connection Details</h1>\n<p class=\"text-muted\">Managing Aura server connection.</p></div>\n");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "btns-group");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "class", "btn btn-primary aura-btn btn-light");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewServer));
            builder.AddMarkupContent(14, "<i class=\"bi bi-plus-circle me-2\"></i>Add New Server\n");
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n");
            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "class", "btn btn-light btn-sm logout");
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, logout));
            builder.AddMarkupContent(19, "<i class=\"bi bi-power me-1\"></i> Logout\n");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (serverDetailsReader == null)
            {
                builder.AddMarkupContent(20, "<div class=\"d-flex justify-content-center\"><div class=\"spinner-border text-primary\" role=\"status\"><span class=\"visually-hidden\">Loading...</span></div></div>");
            }
            else
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "connection-list");
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "row g-4");
                foreach (var serverDetail in serverDetailsReader)
                {
                    // Each card gets its own region, so RenderServerCard can number its frames
                    // from 0 without clashing with the sequence numbers used here.
                    builder.OpenRegion(25);
                    RenderServerCard(builder, serverDetail);
                    builder.CloseRegion();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            if (showEditModal)
            {
                // The edit modal is rendered only while showEditModal is true; closing it just
                // clears that flag.
                builder.OpenComponent<EditServerModal>(26);
                builder.AddComponentParameter(27, "server", serverToEdit);
                builder.AddComponentParameter(28, "OnClose", EventCallback.Factory.Create(this, CloseModal));
                builder.AddComponentParameter(29, "OnSaveChanges", EventCallback.Factory.Create<ServerConnectionApiModel>(this, SaveServerChanges));
                builder.CloseComponent();
            }

            if (showDeleteModal)
            {
                builder.OpenComponent<ConfirmationModal>(30);
                builder.AddComponentParameter(31, "Title", "Delete Server");
                // The confirmation text reads serverToDelete through a null-conditional, so the
                // message still renders, with an empty name, if no server is selected.
                builder.AddComponentParameter(32, "Message", $"Are you sure you want to delete server '{serverToDelete?.ServerName}'? It will also delete all the print jobs associated with this server.");
                // IsBusy mirrors isDeleting so the modal can reflect that a delete is in progress
                // while ConfirmDelete awaits the service.
                builder.AddComponentParameter(33, "IsBusy", isDeleting);
                builder.AddComponentParameter(34, "OnClose", EventCallback.Factory.Create(this, CloseDeleteModal));
                builder.AddComponentParameter(35, "OnConfirmed", EventCallback.Factory.Create(this, ConfirmDelete));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Emits one Bootstrap card for a server: name and id badge, URL, optional company, last
        /// sync time, optional last job, message, a status pill, and Re-login, Sync and Delete
        /// buttons. Each button closes over this card's server id.
        /// </summary>
        private void RenderServerCard(RenderTreeBuilder builder, ServerConnectionApiModel serverDetail)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-md-6 col-xl-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card h-100 shadow-sm");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex justify-content-between align-items-center mb-3");
            builder.OpenElement(8, "h5");
            builder.AddAttribute(9, "class", "card-title mb-0");
            builder.AddContent(10, serverDetail.ServerName);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "badge rounded-pill bg-secondary");
            builder.AddContent(14, "ID: ");
            builder.AddContent(15, serverDetail.Id);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n\n");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "mb-3");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "text-muted mb-2");
            builder.AddMarkupContent(21, "<i class=\"bi bi-link me-2\"></i>");
            builder.AddContent(22, serverDetail.ServerUrl);
            builder.CloseElement();

            // The company line is skipped when the value is blank or contains "Unknown" in any
            // letter case; otherwise underscores become spaces, so "North_Side_Office" shows as
            // "North Side Office".
            if (!string.IsNullOrWhiteSpace(serverDetail.Company) && !serverDetail.Company.Contains("Unknown", StringComparison.OrdinalIgnoreCase))
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "text-muted mb-2");
                builder.AddMarkupContent(25, "<i class=\"bi bi-building me-2\"></i>");
                builder.AddContent(26, string.Join(" ", serverDetail.Company.Split('_')));
                builder.CloseElement();
            }

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "d-flex align-items-center mb-2");
            builder.AddMarkupContent(29, "<i class=\"bi bi-clock-history me-2 text-muted\"></i>\n");
            builder.OpenElement(30, "small");
            builder.AddAttribute(31, "class", "text-muted");
            builder.AddContent(32, "Last Sync: ");
            builder.AddContent(33, ConvertToLocalTime(serverDetail.UpdatedAt));
            builder.CloseElement();
            builder.CloseElement();

            // The job row is drawn only after a ReceiveJobUpdate message for this server id has
            // arrived; the error line inside it appears only when ErrorMessage is non-empty.
            if (latestJobs.TryGetValue(serverDetail.Id, out var lastJob) && lastJob != null)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "d-flex align-items-start mb-2");
                builder.AddMarkupContent(36, "<i class=\"bi bi-printer me-2 text-muted\"></i>\n");
                builder.OpenElement(37, "small");
                builder.AddAttribute(38, "class", "text-muted");
                builder.AddMarkupContent(39, "<strong>Last Job:</strong> ");
                builder.AddContent(40, lastJob.PrinterName);
                builder.AddMarkupContent(41, " \n");
                builder.OpenElement(42, "span");
                builder.AddAttribute(43, "class", $"badge {GetJobStatusBadgeClass(lastJob.Status)} ms-1");
                builder.AddContent(44, lastJob.Status);
                builder.CloseElement();
                if (!string.IsNullOrEmpty(lastJob.ErrorMessage))
                {
                    builder.AddMarkupContent(45, "<br>");
                    builder.OpenElement(46, "span");
                    builder.AddAttribute(47, "class", "text-danger");
                    builder.AddContent(48, lastJob.ErrorMessage);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex align-items-start");
            builder.AddMarkupContent(51, "<i class=\"bi bi-chat-left-text me-2 text-muted\"></i>\n");
            builder.OpenElement(52, "small");
            builder.AddAttribute(53, "class", "text-muted");
            builder.AddContent(54, string.IsNullOrEmpty(serverDetail.Message) ? "No message" : serverDetail.Message);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Colour and background classes come from the same display status as the pill text, so
            // a server in its three-second "Updating..." window uses the grey default styling.
            var (colorClass, iconClass) = GetStatusClasses(serverDetail.Id);
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "d-flex align-items-center mb-3");
            builder.OpenElement(57, "span");
            builder.AddAttribute(58, "class", $"{iconClass} {colorClass} px-3 py-1 rounded-pill");
            builder.AddMarkupContent(59, "<i class=\"bi bi-circle-fill me-2 small\"></i>");
            builder.AddContent(60, GetDisplayStatus(serverDetail.Id));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(61, "\n");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "card-footer bg-transparent");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "d-flex gap-2");

            builder.OpenElement(66, "button");
            builder.AddAttribute(67, "class", "btn btn-outline-warning btn-sm flex-grow-1");
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Login(serverDetail.Id)));
            builder.AddMarkupContent(69, "<i class=\"bi bi-box-arrow-in-right me-1\"></i> Re-login\n");
            builder.CloseElement();
            builder.AddMarkupContent(70, "\n");

            builder.OpenElement(71, "button");
            builder.AddAttribute(72, "class", "btn btn-outline-primary btn-sm flex-grow-1");
            builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SyncNow(serverDetail.Id)));
            builder.AddMarkupContent(74, "<i class=\"bi bi-arrow-clockwise me-1\"></i> Sync\n");
            builder.CloseElement();
            builder.AddMarkupContent(75, "\n");

            builder.OpenElement(76, "button");
            builder.AddAttribute(77, "class", "btn btn-outline-danger btn-sm flex-grow-1");
            builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(serverDetail.Id)));
            builder.AddMarkupContent(79, "<i class=\"bi bi-trash me-1\"></i> Delete\n");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Order matters here: the list is loaded before hub handlers are attached, because the
        /// update handler indexes into serverDetails. Once the handlers exist, each server's status
        /// is seeded and a sync is requested for it one at a time. A failure to start SignalR is
        /// only logged, so the page still works without live updates.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Initialize status update timer
            statusUpdateTimer = new System.Timers.Timer(1000);
            // Elapsed is raised on a thread-pool thread, so the handler has to marshal onto the
            // renderer through InvokeAsync.
            statusUpdateTimer.Elapsed += OnStatusTimerElapsed;
            statusUpdateTimer.Start();
            await RefreshServerDetails();

            try
            {
                await SignalRService.StartAsync();
                hubConnection = SignalRService.HubConnection;
                if (hubConnection != null)
                {
                    // Replaces the card whose id matches the pushed server, or appends it if
                    // unknown, records its status, then republishes a fresh copy to
                    // serverDetailsReader so the render loop picks up the change.
                    hubHandlers.Add(hubConnection.On<string>("ReceiveUpdatedServerConnection", async (message) =>
                    {
                        await InvokeAsync(async () =>
                        {
                            var updatedDetail = JsonSerializer.Deserialize<ServerConnectionApiModel>(message);
                            var index = serverDetails.FindIndex(s => s.Id == updatedDetail.Id);
                            if (index != -1)
                            {
                                //get the id of status and then update the badge status
                                serverDetails[index] = updatedDetail;
                                await UpdateServerStatus(updatedDetail.Id, updatedDetail.Status);
                            }
                            else
                            {
                                serverDetails.Add(updatedDetail);
                                await UpdateServerStatus(updatedDetail.Id, updatedDetail.Status);
                            }

                            serverDetailsReader = serverDetails.ToList();
                            StateHasChanged();
                        });
                    }));
                    
                    // Subscribe to job updates
                    hubHandlers.Add(hubConnection.On<string>("ReceiveJobUpdate", async (jobUpdateJson) =>
                    {
                        await InvokeAsync(() =>
                        {
                            try
                            {
                                var jobUpdate = JsonSerializer.Deserialize<JobInfo>(jobUpdateJson);
                                if (jobUpdate != null)
                                {
                                    // Extract server ID from the JSON
                                    var jsonDocument = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(jobUpdateJson);
                                    // A null map yields id 0, so such an update is stored under
                                    // key 0.
                                    var serverId = jsonDocument?["ServerConnectionId"].GetInt32() ?? 0;
                                    
                                    latestJobs[serverId] = jobUpdate;
                                    StateHasChanged();
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"Error processing job update: {ex.Message}");
                            }
                            
                            return Task.CompletedTask;
                        });
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to start SignalR connection in Index page: {ex.Message}");
            }

            // serverDetails is non-null here whenever RefreshServerDetails succeeded, because an
            // exception there would have ended OnInitializedAsync before this point.
            if (this.serverDetails != null)
            {
                serverDetailsReader = this.serverDetails.ToList();
                foreach(var server in serverDetailsReader)
                {
                    // Seeding the status stamps it with the current time, so every card first
                    // shows "Updating..." and then its real status about three seconds later.
                    UpdateServerStatus(server.Id, server.Status);

                    // Syncs are awaited one after another, so with many servers initialization
                    // finishes only after the last SyncConnection call returns.
                    await this.blazorService.SyncConnection(server.Id);
                }
            }
        }

        /// <summary>
        /// Records the status with a fresh UTC timestamp and re-renders; it goes through
        /// InvokeAsync so hub callbacks on other threads can call it.
        /// </summary>
        private async Task UpdateServerStatus(int serverId, string newStatus)
        {
            await InvokeAsync(() =>
            {
                serverStatuses[serverId] = (newStatus, DateTime.UtcNow);
                StateHasChanged();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Renders every second even when no data changed, so the "Updating..." label disappears on
        /// the first tick after three seconds without any further event.
        /// </summary>
        private void OnStatusTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // This will trigger a re-render to update the "Updating" status display
            InvokeAsync(() =>
            {
                StateHasChanged();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Maps the display status to a text colour and a tinted background. Only "Error", "Online"
        /// and "Connecting" get their own colours; "Unknown", "Updating..." and any other value
        /// fall to secondary grey.
        /// </summary>
        private (string ColorClass, string IconClass) GetStatusClasses(int serverId)
        {
            var status = GetDisplayStatus(serverId);
            return status switch
            {
                "Error" => ("text-danger", "bg-danger bg-opacity-10"),
                "Online" => ("text-success", "bg-success bg-opacity-10"),
                "Connecting" => ("text-primary", "bg-primary bg-opacity-10"),
                _ => ("text-secondary", "bg-secondary bg-opacity-10")
            };
        }
        
        /// <summary>
        /// Compares in lower case, so "Completed" and "COMPLETED" both give the success badge; a
        /// null status makes the switch subject null and falls to the grey default.
        /// </summary>
        private string GetJobStatusBadgeClass(string status)
        {
            return status?.ToLowerInvariant() switch
            {
                "completed" => "bg-success text-white",
                "processing" => "bg-primary text-white",
                "failed" => "bg-danger text-white",
                _ => "bg-secondary text-white"
            };
        }

        /// <summary>
        /// Three cases: no recorded status gives "Unknown". A status recorded under three seconds
        /// ago gives "Updating...", for example one stamped 12:00:00.0 read at 12:00:02.9. At
        /// 12:00:03.0 or later the stored status text is returned.
        /// </summary>
        private string GetDisplayStatus(int serverId)
        {
            // First time showing status shouldn't be "Updating"
            if (!serverStatuses.TryGetValue(serverId, out var status))
            {
                return "Unknown";
            }

            // If status was updated in last 3 seconds, show "Updating"
            if ((DateTime.UtcNow - status.LastUpdate).TotalSeconds < 3)
            {
                return "Updating...";
            }

            return status.Status;
        }

        /// <summary>
        /// Only this page's handlers are disposed, not the hub connection itself, which belongs to
        /// SignalRService and is used by other parts of the UI.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (hubConnection is not null)
            {
                // the connection is the UI's one (SignalRService): release only this page's handlers of it
                hubHandlers.ForEach(handler => handler.Dispose());
            }
            // Disposing the timer stops further Elapsed callbacks that would otherwise keep
            // calling StateHasChanged on a discarded component.
            statusUpdateTimer?.Dispose();
        }

        /// <summary>
        /// Requests a server-side sync, then marks the server locally as Connecting so its card
        /// shows "Updating..." and then "Connecting" until a hub update brings the real status. An
        /// exception from any step shows a generic error toast and logs the details to the console.
        /// </summary>
        private async Task SyncNow(int serverId)
        {
            try
            {
                await this.blazorService.SyncConnection(serverId); 
                var selectedServerDetail = this.serverDetails.FirstOrDefault(s => s.Id == serverId);
                selectedServerDetail.Status = ConnectionStatus.Connecting.ToString();
                await UpdateServerStatus(serverId, selectedServerDetail.Status);
                StateHasChanged();
                ToastService.ShowInfo("Syncing with Aura server.... Please wait");
            }
            catch (Exception ex) 
            {
                ToastService.ShowError("An unexpected error occurred. Please try again later.");
                Console.WriteLine($"Error syncing server: {ex}"); 
            }
        }

        /// <summary>
        /// Selects a server by id for the edit modal; an unknown id leaves the modal closed.
        /// </summary>
        private async Task Edit(int serverId)
        {
            var server = this.serverDetails.FirstOrDefault(s => s.Id == serverId);
            if (server != null)
            {
                serverToEdit = server;
                showEditModal = true;
            }
        }

        private void CloseModal()
        {
            showEditModal = false;
        }

        /// <summary>
        /// On success the list is reloaded and the modal closed; on failure the modal stays open
        /// with the user's edits so they can retry.
        /// </summary>
        private async Task SaveServerChanges(ServerConnectionApiModel updatedServer)
        {
            try
            {
                await this.blazorService.UpdateServer(updatedServer);
                await RefreshServerDetails();
                showEditModal = false;
                ToastService.ShowSuccess("Server updated successfully!");
            }
            catch (Exception ex)
            {
                ToastService.ShowError("Failed to update server.");
                Console.WriteLine($"Error updating server: {ex}");
            }
        }

        /// <summary>
        /// Only opens the confirmation modal; nothing is deleted until the user confirms, and an
        /// unknown id or unloaded list does nothing.
        /// </summary>
        private async Task Delete(int serverId)
        {
            var server = this.serverDetails?.FirstOrDefault(s => s.Id == serverId);
            if (server != null)
            {
                serverToDelete = server;
                showDeleteModal = true;
            }
        }

        private void CloseDeleteModal()
        {
            showDeleteModal = false;
            serverToDelete = null;
        }

        /// <summary>
        /// isDeleting is set and rendered before the awaited call so the modal shows its busy state
        /// during the request. The success toast reads serverToDelete before the finally block
        /// clears it, and the finally block closes the modal whether the delete succeeded or
        /// failed.
        /// </summary>
        private async Task ConfirmDelete()
        {
            try
            {
                if (serverToDelete != null)
                {
                    isDeleting = true;
                    StateHasChanged();
                    await this.blazorService.DeleteServer(serverToDelete.Id);
                    await RefreshServerDetails();
                    ToastService.ShowSuccess($"Server '{serverToDelete.ServerName}' deleted successfully!");
                }
            }
            catch (Exception ex)
            {
                ToastService.ShowError("Failed to delete server.");
                Console.WriteLine($"Error deleting server: {ex}");
            }
            finally
            {
                isDeleting = false;
                CloseDeleteModal();
            }
        }

        /// <summary>
        /// The local variable shadows the field, hence the this prefix; both list fields end up
        /// pointing to the same new list, which the render loop then shows.
        /// </summary>
        private async Task RefreshServerDetails()
        {
            var serverDetails = await this.blazorService.GetServerDetails();
            serverDetailsReader = this.serverDetails = serverDetails.ToList();
            StateHasChanged();
        }

        private void AddNewServer()
        {
            // Navigate to the server entry page
            Navigation.NavigateTo("/server-entry");
        }

        /// <summary>
        /// A missing timestamp shows "Unknown"; otherwise the value is converted to local time and
        /// formatted with a 12-hour clock and AM/PM designator, for example "05/03/24 02:07:09 PM".
        /// </summary>
        string ConvertToLocalTime(DateTime? dateTime)
        {
            if (!dateTime.HasValue) return "Unknown";
            DateTime utcTime = dateTime.Value;
            return TimeZone.CurrentTimeZone.ToLocalTime(utcTime).ToString("dd/MM/yy hh:mm:ss tt");
        }

        /// <summary>
        /// Re-login needs a connected hub: it sends the server's name and URL to the hub's
        /// SignInAsync method and, on success, asks the browser-side openInCurrentTab function to
        /// open the returned auth URL. Hub or lookup failures are reported by toast and logged to
        /// the console.
        /// </summary>
        private async Task Login(int serverId)
        {
            try
            {
                ToastService.ShowInfo("Attempting to re-login to Aura server.... Please wait");
                if(SignalRService.HubConnection!= null && SignalRService.HubConnection.State == HubConnectionState.Connected) 
                {
                    try
                    {
                        var server = serverDetails.Where(x => x.Id == serverId).FirstOrDefault();
                        // Only the name and URL are copied into the request model; the other
                        // fields of the stored server are not sent.
                        var serverconnection = new ServerConnectionApiModel() { ServerName = server.ServerName, ServerUrl = server.ServerUrl };
                        var authResponse = await SignalRService.HubConnection.InvokeAsync<EclipseResult<AuthUrlPipe>>("SignInAsync", serverconnection, false);
                        if (!authResponse.IsError)
                        {
                            await JSRuntime.InvokeVoidAsync("openInCurrentTab", authResponse.Value.AuthUrl);
                            return;
                        }
                        else
                        {
                            ToastService.ShowError("Sign-in failed. " + authResponse.ErrorMessage);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Sign-in error: " + ex.Message);
                        ToastService.ShowError("Sign-in failed. Please try again.");
                        return;
                    }
                }
                else
                {
                    ToastService.ShowWarning("Cannot sign in. SignalR connection is not available.");
                }
            }
            catch (Exception ex) 
            { 
                ToastService.ShowError("An unexpected error occurred during login. Please try again later.");
                Console.WriteLine($"Error logging in to server: {ex}");
            }
        }
        /// <summary>
        /// The bz_session value must be read before the next script clears the cookies, because it
        /// is passed to SignalRService.Logout afterwards.
        /// </summary>
        private async Task logout()
        {
            // Read authentication data from bz_session cookie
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
            // Expires every cookie name visible to document.cookie at path "/"; HttpOnly cookies
            // are not visible to script and are not touched here.
            await JSRuntime.InvokeVoidAsync("eval", @"
                (function() {
                    const cookies = document.cookie.split(';');
                    for (let cookie of cookies) {
                        const [name] = cookie.trim().split('=');
                        document.cookie = `${name}=; expires=Thu, 01 Jan 1970 00:00:00 UTC; path=/;`;
                    }
                })()
            ");

            // The server-side logout, the provider's logged-out mark and the redirect happen only
            // when the provider is CustomAuthenticationStateProvider; with any other provider,
            // only the browser cookies are cleared.
            var authProvider = AuthenticationStateProvider as CustomAuthenticationStateProvider;
            if (authProvider != null)
            {
                await SignalRService.Logout(authState);
                authProvider?.MarkUserAsLoggedOut();
                Navigation.NavigateTo("/", false);
            }
        }
    }
}
