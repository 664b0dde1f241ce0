/*
 * Wraps one shared SignalR hub connection for the UI and exposes hub calls over it. The
 * constructor builds the connection with automatic reconnect and attaches lifecycle handlers that
 * only log. Each public hub call first runs EnsureConnectionStarted, which goes through
 * StartAsync, so concurrent starts are serialized by one semaphore. Hub-call failures are logged
 * and turned into a failure value instead of being thrown, while StartAsync itself rethrows.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Serilog;
using System.Text.Json;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;

namespace BRIRITOR.Eclipse.SmartHub.UI.Services
{
    public class SignalRService : IAsyncDisposable
    {
        /// <summary>
        /// Built once in the constructor; components also read it directly, for example to check
        /// State before invoking hub methods themselves.
        /// </summary>
        public HubConnection HubConnection { get; private set; }

        /// <summary>
        /// A single-slot semaphore, so at most one caller runs the body of StartAsync at a time.
        /// </summary>
        private readonly SemaphoreSlim _startLock = new(1, 1);

        public SignalRService()
        {
            this.HubConnection = new HubConnectionBuilder()
                .WithUrl("http://localhost:6758/clientServiceHub")
                .WithAutomaticReconnect()
                .Build();

            // Handlers are attached before any start, so events are observed from the first
            // connection onward.
            this.HubConnection.Closed += OnConnectionClosed;
            this.HubConnection.Reconnecting += OnReconnecting;
            this.HubConnection.Reconnected += OnReconnected;
        }

        public async Task StartAsync()
        {
            // pages start the one connection at once (Login: OnInitializedAsync and OnAfterRenderAsync): one start at a time
            await _startLock.WaitAsync();
            try
            {
                // State is read only after the lock is taken, so a caller that waited behind
                // another start sees Connected and skips starting again.
                if (this.HubConnection.State == HubConnectionState.Disconnected)
                {
                    try
                    {
                        await this.HubConnection.StartAsync();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failed to start SignalR connection");
                        // Rethrown after logging, so EnsureConnectionStarted passes the failure on
                        // to the catch of the hub call that needed the connection.
                        throw;
                    }
                }
                else if (this.HubConnection.State != HubConnectionState.Connected)
                {
                    try
                    {
                        await this.HubConnection.StartAsync();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failed to start SignalR connection from state: {ConnectionState}", this.HubConnection.State);
                        throw;
                    }
                }
            }
            finally
            {
                _startLock.Release();
            }
        }

        public async Task<AuthenticationResult> IsServerAuthenticated(string authState)
        {
            try
            {
                await EnsureConnectionStarted();
                return await this.HubConnection.InvokeAsync<AuthenticationResult>("IsServerAuthenticated", authState);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception occurred in IsServerAuthenticated");
                // Any failure, including a failed start, becomes a failure result with code 500
                // and the exception text, so callers never get an exception from here.
                return AuthenticationResult.Failure(500, ex.Message);
            }
        }

        public async Task<bool> Logout(string authState)
        {
            try
            {
                await EnsureConnectionStarted();
                return await this.HubConnection.InvokeAsync<bool>("Logout", authState);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception occurred in Logout");
                // The same false is returned whether the hub answered false or an exception
                // occurred, so callers cannot tell these apart.
                return false;
            }
        }

        private async Task EnsureConnectionStarted()
        {
            // This state check runs without the lock as a quick path; StartAsync checks the state
            // again under the lock.
            if (this.HubConnection.State == HubConnectionState.Disconnected)
            {
                await this.StartAsync();
            }
            else if (this.HubConnection.State != HubConnectionState.Connected)
            {
                await this.StartAsync();
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (this.HubConnection != null)
            {
                await this.HubConnection.DisposeAsync();
            }
        }

        /// <summary>
        /// SignalR raises Closed with a null exception when the connection is stopped normally, so
        /// only closes caused by an error are logged.
        /// </summary>
        private Task OnConnectionClosed(Exception? exception)
        {
            if (exception != null)
            {
                Log.Error(exception, "SignalR connection closed with exception");
            }
            return Task.CompletedTask;
        }

        private Task OnReconnecting(Exception? exception)
        {
            if (exception != null)
            {
                Log.Warning(exception, "SignalR connection reconnecting due to exception");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns at once; only the closed and reconnecting handlers record anything.
        /// </summary>
        private Task OnReconnected(string? connectionId)
        {
            return Task.CompletedTask;
        }
    }
}
