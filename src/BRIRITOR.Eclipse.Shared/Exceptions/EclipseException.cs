/*
 * Application exception pairing a message with an ExceptionErrorCode and a correlation Guid
 * created for each instance. The message comes from the code's description through
 * GetEnumDescription or from a caller string, and other constructors also set Source, HelpLink or
 * an inner exception.
 */
using BRIRITOR.Eclipse.Shared.Constants;
using BRIRITOR.Eclipse.Shared.Extensions;
using System;

namespace BRIRITOR.Eclipse.Shared.Exceptions
{
    public class EclipseException : Exception
    {
        public ExceptionErrorCode ErrorCode;
        protected Guid _correlationId = Guid.NewGuid();

        public Guid CorrelationId()
        {
            return _correlationId;
        }
        /// <summary>
        /// ErrorCode is not assigned here, so it keeps the enum's default value.
        /// </summary>
        public EclipseException(string message) : base(message)
        {
        }

        public EclipseException(ExceptionErrorCode errorCode) : base(errorCode.GetEnumDescription())
        {
            ErrorCode = errorCode;
        }

        public EclipseException(ExceptionErrorCode errorCode, string customMessage = "") : base(customMessage)
        {
            ErrorCode = errorCode;
        }

        public EclipseException(ExceptionErrorCode errorCode, string customMessage, Exception innerException) : base(customMessage, innerException)
        {
            ErrorCode = errorCode;
        }

        public EclipseException(string Source, ExceptionErrorCode errorCode, string customMessage = "") : this(errorCode, customMessage)
        {
            this.Source = Source;
        }

        /// <summary>
        /// Calls with only a code and a message bind to the two-parameter constructor, so this one
        /// runs only when a help link is passed.
        /// </summary>
        public EclipseException(ExceptionErrorCode errorCode, string customMessage = "", string helpLink = "")
                : this(errorCode, customMessage)
        {
            HelpLink = helpLink;
        }
    }
}
