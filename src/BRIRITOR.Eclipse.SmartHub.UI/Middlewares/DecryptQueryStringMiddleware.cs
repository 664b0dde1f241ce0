using Microsoft.AspNetCore.Http;
using BRIRITOR.Eclipse.SmartHub.Common.Helpers;

namespace BRIRITOR.Eclipse.SmartHub.UI.Middlewares
{
    /// <summary>
    /// Turns the encrypted <c>error</c> value that Login puts in the /access-denied query string back into plain text
    /// (named-pipe key), by sending the browser to the same address with the plain text. Text that is not encrypted passes as it is.
    /// </summary>
    public class DecryptQueryStringMiddleware
    {
        private readonly RequestDelegate _next;

        public DecryptQueryStringMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var error = context.Request.Query["error"].ToString();
            // Acts only on /access-denied requests with a non-empty error value.
            if (context.Request.Path.StartsWithSegments("/access-denied") && !string.IsNullOrEmpty(error))
            {
                string? plainText = null;
                try
                {
                    // Decryption throws on text that is not encrypted. The catch leaves plainText
                    // null, so the request goes on unchanged.
                    plainText = EncryptionService.DecryptResourceObjectId(error, AppProtection.GetNamedPipeKey());
                }
                catch
                {
                    // not encrypted: the page shows it as it is
                }

                if (plainText is not null)
                {
                    // The redirect carries only the error parameter, escaped by
                    // QueryString.Create; any other query values are dropped. On the next request
                    // the plain value fails to decrypt and reaches the page, so no loop forms.
                    context.Response.Redirect(context.Request.PathBase + context.Request.Path + QueryString.Create("error", plainText));
                    return;
                }
            }

            await _next(context);
        }
    }
}
