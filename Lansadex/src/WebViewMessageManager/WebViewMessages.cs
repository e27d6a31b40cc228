using System;

namespace Days.WebViewMessageManager
{
    /// <summary>
    /// Kind of a web message between the client and its WebView2 page: Send (no answer), Post
    /// (answered with a Response carrying the same requestId), Response.
    /// </summary>
    public enum WebViewMessageType
    {
        Send,
        Post,
        Response,
    }

    /// <summary>
    /// Error part of a Response.
    /// </summary>
    public class WebViewError
    {
        public string Code { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }

    /// <summary>
    /// Answer to a Post message, serialized in camelCase by LrdWebViewMessageManager.
    /// </summary>
    public class WebViewResponse<T>
    {
        public WebViewMessageType MessageType { get; set; }
        public string? RequestId { get; set; }
        public T? Data { get; set; }
        public WebViewError? Error { get; set; }
        public long Timestamp { get; set; }
    }
}
