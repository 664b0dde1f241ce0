using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BRIRITOR.Eclipse.SmartHub.Data.Entities
{
    /// <summary>
    /// Represents an authentication token issued for a specific server connection.
    /// </summary>
    public class AuthToken
    {
        /// <summary>
        /// Gets or sets the unique identifier for the server connection.
        /// </summary>
        [Key] public int ServerConnectionId { get; set; }
        
        /// <summary>
        /// Gets or sets the date and time when the token record was created.
        /// </summary>
        [MaxLength(200)]
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
        
        /// <summary>
        /// Gets or sets the timestamp indicating when the entity was last updated.
        /// </summary>
        public DateTime UpdatedAt { get; set; }
        
        /// <summary>
        /// Gets or sets the date and time when the refresh token expires.
        /// </summary>
        public DateTime? ExpiredAt { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the token, indicating its intended use or category.
        /// </summary>
        [MaxLength(50)] public string TokenType { get; set; } = string.Empty;
        
        /// <summary>
        /// Gets or sets the refresh token used to obtain new access tokens.
        /// </summary>
        public string? RefreshToken { get; set; }
        
        /// <summary>
        /// Gets or sets the unique identifier for the company associated with this entity.
        /// </summary>
        public string? CompanyId { get; set; }
        
        /// <summary>
        /// Gets or sets the version identifier for the object's data structure or schema.
        /// </summary>
        [MaxLength(10)]
        public int Version { get; set; }

        /// <summary>
        /// Represents the server connection associated with this resource.
        /// </summary>
        [ForeignKey("ServerConnectionId")]
        public ServerConnection? ServerConnection { get; set; }
    }
}
