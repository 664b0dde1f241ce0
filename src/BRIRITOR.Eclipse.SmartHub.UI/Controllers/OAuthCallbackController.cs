using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR.Client;
using BRIRITOR.Eclipse.SmartHub.Common.Model;
using BRIRITOR.Eclipse.SmartHub.UI.Services;

namespace BRIRITOR.Eclipse.SmartHub.UI.Controllers
{
    /// <summary>
    /// Receives the encrypted OAuth callback query from the URI-scheme handler (over the named pipe) and hands it to the Server.
    /// </summary>
    [ApiController]
    [Route("api/oauth/callback")]
    public class OAuthCallbackController : ControllerBase
    {
        private readonly SignalRService _signalRService;

        public OAuthCallbackController(SignalRService signalRService)
        {
            _signalRService = signalRService;
        }

        [HttpPost]
        public async Task<ActionResult<EclipseResult<bool>>> Post([FromBody] string encryptedMessage)
        {
            // The hub connection must be started before invoking. The message is passed on still
            // encrypted.
            await _signalRService.StartAsync();
            var result = await _signalRService.HubConnection.InvokeAsync<EclipseResult<bool>>("HandleAuthenticationAsync", encryptedMessage);
            // An error result becomes 400 and any other becomes 200, both carrying the same result
            // body.
            return result.IsError ? BadRequest(result) : Ok(result);
        }
    }
}
