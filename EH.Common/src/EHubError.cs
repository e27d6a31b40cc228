/*
 * Hub error codes with fixed numeric values 0 to 10; None, the default value, means no error.
 */
namespace CYLAREX.EDIUS.Hub
{
    public enum EHubError
    {
        None            = 0,
        InvalidArg      = 1,
        Unauthorized    = 2,
        NotFound        = 3,
        NotAllowed      = 4,
        NotAcceptable   = 5,
        Timeout         = 6,
        Conflict        = 7,
        NotImplemented  = 8,
        RequestTooLarge = 9,
        Internal        = 10,
    }
}
