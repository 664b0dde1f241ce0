using System;

namespace BRIRITOR.Eclipse.SmartHub.Data.Entities
{
    /// <summary>
    /// Represents a connection to a server, including authentication details and metadata.
    /// </summary>
    /// <remarks>This class encapsulates all necessary information to manage and track a server connection,
    /// including the server URL, authentication token details, and status information. It is
    /// typically used to configure and monitor connections to remote services or APIs.</remarks>
    public class ServerConnection
    {
        /// <summary>
        /// Gets or sets the unique identifier for the server.
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// Gets or sets the human-readable name identifying the server.
        /// </summary>
        public string? ServerName { get; set; }
        
        /// <summary>
        /// Never null: the setter stores a null value as an empty string.
        /// </summary>
        private string _serverUrl = string.Empty;
        /// <summary>
        /// Gets or sets the URL used to connect to the server. Ensures the returned URL always terminates with a trailing slash.
        /// </summary>
        public string? ServerUrl
        {
            get
            {
                return !_serverUrl.EndsWith("/") 
                    ? $"{_serverUrl}/" 
                    : _serverUrl;
            }
            set => _serverUrl = value ?? string.Empty;
        }
        
        /// <summary>
        /// Gets or sets the current status of the client connection.
        /// </summary>
        public string? Status { get; set; }
        
        /// <summary>
        /// Gets or sets the date and time when the entity was last updated.
        /// </summary>
        public DateTime? UpdatedAt { get; set; }
        
        /// <summary>
        /// Gets or sets an optional message providing additional information about the client connection.
        /// </summary>
        public string? Message { get; set; }
        
        /// <summary>
        /// Gets the authentication server URL by removing "auraapi" from the server URL and appending "oauth/".
        /// </summary>
        public string AuthServerUrl
        {
            get
            {
                // Every occurrence of "auraapi" is removed, wherever it appears in the URL. The
                // ServerUrl read here already ends with "/".
                string url = ServerUrl!.Replace("auraapi", "");
                url = url.EndsWith("/") ? url + "oauth/" : url + "/oauth/";
                return url;
            }
        }
        
        /// <summary>
        /// Represents the authentication token used for API requests and authorization.
        /// </summary>
        public AuthToken? AuthToken { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the company associated with this client connection.
        /// </summary>
        public string? Company { get; set; }
    }
}
