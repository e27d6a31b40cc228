// Stand-in for Google.Apis.YouTube.v3 (not served here): the resources of videos.insert, named
// as the API's JSON names them.
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.YouTube.v3.Data
{
    public class Video : IDirectResponseSchema
    {
        [JsonProperty("id")] public virtual string Id { get; set; }
        [JsonProperty("snippet")] public virtual VideoSnippet Snippet { get; set; }
        [JsonProperty("status")] public virtual VideoStatus Status { get; set; }
        /// <summary>
        /// Without a JsonProperty name, Json.NET writes this as ETag rather than the API's etag,
        /// the name the library maps it to. Reading still matches etag, because Json.NET matches
        /// names case-insensitively.
        /// </summary>
        public virtual string ETag { get; set; }
    }

    public class VideoSnippet
    {
        [JsonProperty("title")] public virtual string Title { get; set; }
        [JsonProperty("description")] public virtual string Description { get; set; }
        [JsonProperty("tags")] public virtual IList<string> Tags { get; set; }
        [JsonProperty("categoryId")] public virtual string CategoryId { get; set; }
    }

    public class VideoStatus
    {
        [JsonProperty("privacyStatus")] public virtual string PrivacyStatus { get; set; }
        [JsonProperty("embeddable")] public virtual bool? Embeddable { get; set; }
    }

    public class VideoCategorySnippet
    {
        [JsonProperty("title")] public virtual string Title { get; set; }
        [JsonProperty("assignable")] public virtual bool? Assignable { get; set; }
    }
}
