/*
 * Uploads one file to S3 as a single multipart upload, using only the file name, with no folder,
 * as the object key. Callers set the parameters and call SetFileVector first. Upload then creates
 * the client, starts the upload and sends the parts through the base UploadRequest. It completes
 * the upload, or aborts it on failure, and returns the key. Progress reaches the caller's action
 * through UploadPartProgressEventCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using Amazon;
using Amazon.S3.Transfer;

namespace ZennoRo
{
    public class SingleFileUpload : S3UploadBase, IS3Uplaod
    {
        private string UploadFile = string.Empty;

        public void SetFileVector(List<string> list)
        {
            // Only the first element is used; an empty list makes the indexer throw
            // ArgumentOutOfRangeException.
            UploadFile = list[0];
        }

        public void SetRootFolder(string folder)
        {
            rootString = folder;
        }
        
        protected void UploadPartProgressEventCallback(object sender, StreamTransferProgressArgs arg)
        {
            // Reports at least the whole file size held in currentSize, along with the bytes sent
            // since the last event.
            callback?.Invoke(Math.Max((ulong)arg.TotalBytes, currentSize), (ulong)arg.IncrementTransferred);
        }

        public string Upload(ref bool bIndCancel, ref bool bCancel, Action<ulong, ulong> act)
        {
            try
            {
                callback = act;

                FileInfo fileinfo = new FileInfo(UploadFile);
                if (String.IsNullOrEmpty(fileinfo.Name))
                {
                    // A path ending in a separator has an empty Name, which is returned before any
                    // client is created.
                    return fileinfo.Name;
                }
                curretFileName = fileinfo.Name;
                client = new AmazonS3Client(accessKey, secretKey, endpoint);
                if (client == null)
                {
                    return null;
                }

                List<UploadPartResponse> uploadResponses = new List<UploadPartResponse>();
                var initRequest = new InitiateMultipartUploadRequest
                {
                    BucketName = bucket,
                    Key = curretFileName
                };
                // This sets the shared initResponse, which AbortUpload needs in order to cancel
                // this upload.
                initResponse = client.InitiateMultipartUploadAsync(initRequest).Result;

                long contentLength = fileinfo.Length;
                // Stored for the progress callback before the parts are sent.
                currentSize = (ulong)contentLength;
                try
                {
                    UploadRequest(curretFileName, fileinfo.FullName, contentLength, uploadResponses, UploadPartProgressEventCallback);
                    var completeRequest = new CompleteMultipartUploadRequest
                    {
                        BucketName = bucket,
                        Key = curretFileName,
                        UploadId = initResponse.UploadId,
                    };
                    completeRequest.AddPartETags(uploadResponses);
                    var completeUploadResponse = client.CompleteMultipartUploadAsync(completeRequest).Result;
                }
                catch (Exception exception)
                {
                    // A "Cancel" thrown by UploadRequest arrives wrapped by Parallel.For;
                    // AbortUpload has already aborted, so this just returns null.
                    if (exception.InnerException.Message == @"Cancel" )
                    {
                        return null;
                    }
                    var abortMPURequest = new AbortMultipartUploadRequest()
                    {
                        BucketName = bucket,
                        Key = curretFileName,
                        UploadId = initResponse.UploadId
                    };
                    // Other failures discard the uploaded parts on S3 and then rethrow.
                    client.AbortMultipartUploadAsync(abortMPURequest).Wait();
                    throw exception;
                }

                // Returns the object key, for example "b.txt" for "C:\data\b.txt".
                return curretFileName;
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                // The client is disposed on every exit path, including cancellation and errors.
                client?.Dispose();
            }
        }
    }
}
