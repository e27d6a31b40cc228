// Stand-in for Google.Apis.YouTube.v3 (not served here): the YouTube Data API v3 service with the
// one call the YouTube plug-in makes, videos.insert as a resumable upload run by Google.Apis.
using System.Collections.Generic;
using System.IO;
using Google.Apis.Discovery;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;
using Google.Apis.YouTube.v3.Data;

namespace Google.Apis.YouTube.v3
{
    public class YouTubeService : BaseClientService
    {
        public YouTubeService(Initializer initializer) : base(initializer)
        {
            Videos = new VideosResource(this);
        }

        public override string Name => "youtube";
        public override string BaseUri => "https://youtube.googleapis.com/";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        public virtual VideosResource Videos { get; }

        public static class Scope
        {
            public static string YoutubeUpload = "https://www.googleapis.com/auth/youtube.upload";
        }
    }

    public class VideosResource
    {
        private readonly IClientService service;

        public VideosResource(IClientService service)
        {
            this.service = service;
        }

        /// <summary>
        /// videos.insert: the metadata in body, the parts named in part, the media from stream.
        /// </summary>
        public virtual InsertMediaUpload Insert(Video body, string part, Stream stream, string contentType)
        {
            return new InsertMediaUpload(service, body, part, stream, contentType);
        }

        public class InsertMediaUpload : ResumableUpload<Video, Video>
        {
            public InsertMediaUpload(IClientService service, Video body, string part, Stream stream, string contentType)
                : base(service, "upload/youtube/v3/videos", "POST", stream, contentType)
            {
                Part = part;
                Body = body;
            }

            [RequestParameter("part", RequestParameterType.Query)]
            public virtual string Part { get; private set; }
        }
    }
}
