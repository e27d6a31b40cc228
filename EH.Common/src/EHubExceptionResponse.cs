/*
 * A serializable snapshot of an exception for error responses: type name, message, HResult and
 * stack trace. When the exception has an inner exception, BaseException holds the innermost one
 * from GetBaseException, and any exceptions in between are skipped.
 */
namespace CYLAREX.EDIUS.Hub
{
    public class EHubExceptionResponse
    {
        public string? FullName { get; set; }
        public string? Message { get; set; }
        public int HResult { get; set; }
        public string? StackTrace { get; set; }
        public EHubExceptionResponse? BaseException { get; set; }
        public EHubExceptionResponse(Exception ex)
        {
            FullName = ex.GetType().FullName;
            Message = ex.Message;
            HResult = ex.HResult;
            StackTrace = ex.StackTrace;
            if (ex.InnerException != null)
                BaseException = new(ex.GetBaseException());
        }
    }
}
