/*
 * Finds a bucket's region by calling GetBucketLocation on the global S3 endpoint with the given
 * credentials, and returns both the RegionEndpoint and its system name. An empty location, which
 * S3 returns for us-east-1, maps to us-east-1. Any failure, such as rejected credentials or a
 * missing bucket, is swallowed and also falls back to us-east-1.
 */
using System;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;

namespace ZennoRo
{
    public class S3Util
    {
        public static async Task<(Amazon.RegionEndpoint, string)> GetEndPoint(string accessKey, string secretKey, string bucket)
        {
            try
            {
                AmazonS3Config config = new AmazonS3Config
                {
                    ServiceURL = @"https://s3.amazonaws.com"
                };

                using (AmazonS3Client client = new AmazonS3Client(accessKey, secretKey, config))
                {
                    GetBucketLocationRequest request = new GetBucketLocationRequest { BucketName = bucket };
                    GetBucketLocationResponse rr = await client.GetBucketLocationAsync(request);

                    string location = rr.Location.ToString();
                    if (String.IsNullOrEmpty(location))
                    {
                        location = @"us-east-1";
                    }
                    return (Amazon.RegionEndpoint.GetBySystemName(location), location);
                }
            }
            catch
            {
            }

            // default...
            return (Amazon.RegionEndpoint.USEast1, @"us-east-1");
        }
    }
}
