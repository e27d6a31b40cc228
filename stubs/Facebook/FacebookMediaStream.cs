// Stand-in for the Facebook C# SDK (not served here): a file sent as one part of a Graph API post.
using System;
using System.IO;

namespace Facebook
{
    public class FacebookMediaStream : IDisposable
    {
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public Stream Value { get; private set; }

        public FacebookMediaStream SetValue(Stream value)
        {
            Value = value;
            return this;
        }

        public void Dispose()
        {
            Value?.Dispose();
        }
    }
}
