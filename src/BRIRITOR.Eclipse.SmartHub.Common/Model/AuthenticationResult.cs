/*
 * Reports an authentication outcome. Success sets only the flag, while Failure also supplies a
 * status code and a message, which stay null on success.
 */
namespace BRIRITOR.Eclipse.SmartHub.Common.Model;
    public class AuthenticationResult
    {
        public bool IsAuthenticated { get; set; }
        public int? StatusCode { get; set; }
        public string? ErrorMessage { get; set; }

        public AuthenticationResult(bool isAuthenticated, int? statusCode = null, string? errorMessage = null)
        {
            IsAuthenticated = isAuthenticated;
            StatusCode = statusCode;
            ErrorMessage = errorMessage;
        }

        public static AuthenticationResult Success() => new(true);

        public static AuthenticationResult Failure(int statusCode, string errorMessage) =>
            new(false, statusCode, errorMessage);
    }
