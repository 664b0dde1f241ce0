/*
 * Newtonsoft.Json shapes for an error payload: a possibly null list of ErrorDetail entries plus a
 * total, with JSON names fixed by JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRIRITOR.Eclipse.Shared.Exceptions
{
    public class ErrorResponse
    {
        [JsonProperty("errors")]
        public List<ErrorDetail>? Errors { get; set; }
        /// <summary>
        /// Set on its own; nothing here keeps it equal to Errors.Count.
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }
    }

    public class ErrorDetail
    {
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }
        [JsonProperty("errorName")]
        public string ErrorName { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("longMessage")]
        public string LongMessage { get; set; }
        [JsonProperty("messageTitle")]
        public string MessageTitle { get; set; }
        [JsonProperty("httpErrorCode")]
        public int HttpErrorCode { get; set; }
        [JsonProperty("helpUrl")]
        public string HelpUrl { get; set; }
        /// <summary>
        /// Declared as object, so Newtonsoft fills it with whatever JSON token arrives, such as a
        /// JObject, JArray or primitive.
        /// </summary>
        [JsonProperty("validations")]
        public object Validations { get; set; }

    }
}
