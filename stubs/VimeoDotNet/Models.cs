// Stand-in for VimeoDotNet (not served here): the answers of the Vimeo API that the Vimeo plug-in
// reads, with the API's JSON names.
using System.Text.Json.Serialization;

namespace VimeoDotNet.Models
{
    public class AccessTokenResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string scope { get; set; }
        public User user { get; set; }
    }

    public class User
    {
        public string uri { get; set; }
        public string name { get; set; }
        public string link { get; set; }

        /// <summary>
        /// The number at the end of uri ("/users/123" gives 123).
        /// </summary>
        [JsonIgnore]
        public long? id
        {
            get
            {
                var last = uri?.Substring(uri.LastIndexOf('/') + 1);
                return long.TryParse(last, out var v) ? v : null;
            }
        }
    }
}
