// Stand-in for the Facebook C# SDK (not served here): Graph API errors and the event arguments of
// FacebookClient.
using System;
using System.ComponentModel;

namespace Facebook
{
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message, string errorType) : base(message)
        {
            ErrorType = errorType;
        }

        public string ErrorType { get; }
    }

    /// <summary>
    /// An error of type OAuthException: the token is missing, expired or revoked.
    /// </summary>
    public class FacebookOAuthException : FacebookApiException
    {
        public FacebookOAuthException(string message, string errorType) : base(message, errorType)
        {
        }
    }

    public class FacebookApiEventArgs : AsyncCompletedEventArgs
    {
        private readonly object result;

        public FacebookApiEventArgs(Exception error, bool cancelled, object userState, object result)
            : base(error, cancelled, userState)
        {
            this.result = result;
        }

        public object GetResultData()
        {
            return result;
        }
    }

    public class FacebookUploadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public FacebookUploadProgressChangedEventArgs(long bytesSent, long totalBytesToSend, object userState)
            : base(totalBytesToSend == 0 ? 0 : (int)(bytesSent * 100 / totalBytesToSend), userState)
        {
            BytesSent = bytesSent;
            TotalBytesToSend = totalBytesToSend;
        }

        public long BytesSent { get; }
        public long TotalBytesToSend { get; }
    }
}
