/*
 * Shared state and part-upload logic for the single-file and multi-file S3 uploaders. SetParameter
 * stores the bucket, credentials and region. A derived Upload method creates the client and
 * initResponse, then calls UploadRequest to send the file's parts in parallel. AbortUpload can run
 * on another thread during an upload: it sets IsCancel so parts not yet started throw "Cancel",
 * and it asks S3 to abort the current multipart upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;

namespace ZennoRo
{
    public class S3UploadBase
    {
        protected string bucket         = string.Empty;
        protected string accessKey      = string.Empty;
        protected string secretKey      = string.Empty;
        protected string rootString     = string.Empty;   
        protected string curretFileName = string.Empty;
        protected bool bIsCheck         = false;

        protected const string SlashString = @"/";

        protected InitiateMultipartUploadResponse initResponse = null;
        protected AmazonS3Client client = null;
        protected bool IsCancel = false;
        protected Amazon.RegionEndpoint  endpoint = null;
        protected Action<ulong, ulong> callback = null;
        /// <summary>
        /// Size of the file being uploaded, set by the derived class before UploadRequest.
        /// </summary>
        protected ulong currentSize;

        public void SetParameter(string _bucket, string _access, string _secret, Amazon.RegionEndpoint point)
        {
            bucket = _bucket;

            accessKey = _access;
            secretKey = _secret;
            endpoint = point;

            //remove invalid char
            var invalidChars = Path.GetInvalidPathChars();
            // Strips characters rejected by Path.GetInvalidPathChars from the bucket name, for
            // example "my|bucket" becomes "mybucket".
            if (bucket.IndexOfAny(invalidChars) >= 0)
            {
                //IF BUCKET NAME CONTAINS INVALID CHARACTER, REPLACE INVALID CHAR ONLY
                bucket = invalidChars.Aggregate(bucket, (s, p) => s.Replace(p.ToString(), String.Empty));
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. It returns at once when no upload
        /// has been started yet.
        /// </summary>
        public async void AbortUpload()
        {
            if (initResponse == null || client == null)
            {
                return;
            }
            var abortMPURequest = new AbortMultipartUploadRequest()
            {
                BucketName = bucket,
                Key = curretFileName,
                UploadId = initResponse.UploadId
            };
            // Set before the abort request so that parts not yet begun throw instead of uploading.
            IsCancel = true;
            try
            {
                await client.AbortMultipartUploadAsync(abortMPURequest);
            }
            catch (ObjectDisposedException)
            {
                // The upload has already finished and its client was disposed.
            }
        }

        protected void UploadRequest(string newFileNname, string _FilePath, long contentLength, List<UploadPartResponse> uploadResponses, EventHandler<StreamTransferProgressArgs> UploadPartProgressEventCallback)
        {
            // Parts are at least 5 MiB and grow so the count stays within 10000: a 12 MiB file
            // gets 5 MiB parts and cnt = 3, while a 107374182400-byte file gets parts of
            // 107374182400 / 10000 + 1 = 10737419 bytes.
            long partSize = Math.Max(contentLength / 10000 + 1, 5 * (long)Math.Pow(2, 20)); //5*2^20 ==5MB 5242880byte
            int cnt = (int)(Math.Ceiling((double)contentLength / partSize));
            // Sends part numbers 1 to cnt, at most three at once; exceptions reach the caller
            // wrapped in an AggregateException.
            Parallel.For(1, cnt + 1, new ParallelOptions { MaxDegreeOfParallelism = 3 }, ii =>
            {
                var uploadRequest = new UploadPartRequest()
                {
                    BucketName = bucket,
                    Key = newFileNname,
                    UploadId = initResponse.UploadId,
                    PartNumber = ii,
                    PartSize = partSize,
                    FilePosition = (ii - 1) * partSize,
                    FilePath = _FilePath
                };
                // Checked only before each part starts, so parts already in flight keep running.
                if (IsCancel)
                {
                    throw new Exception("Cancel");
                }
                uploadRequest.StreamTransferProgress += new EventHandler<Amazon.Runtime.StreamTransferProgressArgs>(UploadPartProgressEventCallback);
                var partResponse = client.UploadPartAsync(uploadRequest).Result;
                // List is not thread-safe, so adds are locked; responses arrive in completion
                // order, not part order.
                lock (uploadResponses)
                {
                    uploadResponses.Add(partResponse);
                }
            });
        }
    }
}
