/*
 * An application exception that carries an EHubError code and maps it to the HTTP status sent to
 * clients. The message is prefixed with the code, so EHubError.NotFound with 'missing' reads
 * 'NotFound: missing'.
 */
using System.Net;

namespace CYLAREX.EDIUS.Hub
{
    public class EHubException : Exception
    {
        public EHubError Error { get; }
        public HttpStatusCode HttpStatusCode
        {
            get
            {
                // Internal, and any code without its own case, both map to 500 Internal Server
                // Error.
                return Error switch
                {
                    EHubError.InvalidArg => HttpStatusCode.BadRequest,
                    EHubError.Unauthorized => HttpStatusCode.Unauthorized,
                    EHubError.NotFound => HttpStatusCode.NotFound,
                    EHubError.NotAllowed => HttpStatusCode.MethodNotAllowed,
                    EHubError.NotAcceptable => HttpStatusCode.NotAcceptable,
                    EHubError.Timeout => HttpStatusCode.RequestTimeout,
                    EHubError.Conflict => HttpStatusCode.Conflict,
                    EHubError.NotImplemented => HttpStatusCode.NotImplemented,
                    EHubError.RequestTooLarge => HttpStatusCode.RequestEntityTooLarge,
                    EHubError.Internal => HttpStatusCode.InternalServerError,
                    _ => HttpStatusCode.InternalServerError,
                };
            }
        }
        public EHubException(EHubError error, string message, Exception innerException) : base($"{error}: {message}", innerException)
        {
            Error = error;
        }
        public EHubException(EHubError error, string message) : this(error, message, null) { }

        /// <summary>
        /// The message is empty, so the exception text is just the code followed by ': '.
        /// </summary>
        public EHubException(EHubError error) : this(error, string.Empty)
        {
        }
    }
}
