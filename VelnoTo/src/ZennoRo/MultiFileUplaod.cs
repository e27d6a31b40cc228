/*
 * Uploads a list of local files to an S3 bucket, one multipart upload per file, and uses each
 * file's path relative to a root folder as its object key. Callers set the bucket, credentials and
 * region through SetParameter, then call SetFileVector and SetRootFolder before Upload. For each
 * non-empty file, Upload starts a multipart upload, sends the parts through the base
 * UploadRequest, and then either completes the upload or aborts it on failure. The shared fields
 * initResponse and curretFileName hold the current file, so AbortUpload can target it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using Amazon;
using Amazon.S3.Transfer;

namespace ZennoRo
{
    public class MultiFileUplaod : S3UploadBase, IS3Uplaod
    {
        /// <summary>
        /// Kept by reference and set by SetFileVector; it must be set before Upload, whose foreach
        /// reads it.
        /// </summary>
        private List<string> UploadFile;

        public void SetFileVector(List<string> list)
        {
            UploadFile = list;
        }

        public void SetRootFolder(string folder)
        {
            rootString = folder;
        }
        
        protected void UploadPartProgressEventCallback(object sender, StreamTransferProgressArgs arg)
        {
            // Reports the larger of the SDK's TotalBytes and the whole file size in currentSize,
            // so the first value is at least the file size, along with the bytes sent since the
            // last event.
            callback?.Invoke(Math.Max((ulong)arg.TotalBytes, currentSize), (ulong)arg.IncrementTransferred);
        }

        public string Upload(ref bool bIndCancel, ref bool bCancel, Action<ulong, ulong> act)
        {
            try
            {
                callback = act;
                client = new AmazonS3Client(accessKey, secretKey, endpoint);
                if (client == null)
                {
                    return null;
                }
                foreach (var strFile in UploadFile)
                {
                    FileInfo fileinfo = new FileInfo(strFile);
                    if (String.IsNullOrEmpty(fileinfo.Name))
                    {
                        continue;
                    }
                    string strPath = String.Empty;
                    // Removes every occurrence of rootString, not just a prefix: with root
                    // "C:\data", the file "C:\data\a\b.txt" leaves "\a\b.txt", which the next line
                    // turns into "a/b.txt".
                    string strFileRemainPath = strFile.Replace(rootString, String.Empty);
                    strFileRemainPath = strFileRemainPath.Replace(@"\", SlashString).TrimStart(SlashString.ToCharArray());
                    int indexVector = strFileRemainPath.IndexOf(SlashString);
                    if(indexVector != -1)
                    {
                        if(indexVector == 0 && strFileRemainPath.Length == 1)
                        {
                        }
                        else
                        {
                            // Keeps the folder part by cutting off the file name and its
                            // separator: for "a/b.txt" the length is 7 - 5 - 1 = 1, giving "a", so
                            // the key is "a/b.txt"; a path with no slash gives the bare file name.
                            string tmpFolder = strFileRemainPath.Substring(indexVector == 0 ? 1 : 0, strFileRemainPath.Length - fileinfo.Name.Length - 1);
                            strPath += tmpFolder;
                            strPath += SlashString;
                        }
                    }
                    curretFileName = strPath + fileinfo.Name;
                    long contentLength = fileinfo.Length;
                    // Zero-length files are skipped before any multipart upload is started,
                    // because they would produce no parts.
                    if (contentLength == 0)
                    {
                        continue;
                    }
                    List<UploadPartResponse> uploadResponses = new List<UploadPartResponse>();
                    var initRequest = new InitiateMultipartUploadRequest
                    {
                        BucketName = bucket,
                        Key = curretFileName
                    };
                    initResponse = client.InitiateMultipartUploadAsync(initRequest).Result;

                    // Stored so that the progress callback can report the whole file size.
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
                        // UploadRequest throws "Cancel" after AbortUpload sets IsCancel, and
                        // Parallel.For wraps it as the InnerException; AbortUpload has already
                        // sent the abort, so this only returns null.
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
                        // Any other failure aborts the multipart upload so its stored parts are
                        // discarded, and then rethrows.
                        client.AbortMultipartUploadAsync(abortMPURequest).Wait();
                        throw exception;
                    }
                    // bCancel is checked only between files, so the current file always finishes
                    // first.
                    if(bCancel)
                    {
                        break;
                    }
                }

                string[] slash = { SlashString };
                // The result is the first segment of the last key plus a slash: "a/b.txt" gives
                // "a/", while a key with no folder such as "b.txt" gives "b.txt/".
                string[] array = curretFileName.Split(slash, StringSplitOptions.None);
                if(array.Count() > 0)
                {
                    return array[0] + SlashString;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The client is disposed after every run; a later AbortUpload on it hits
                // ObjectDisposedException, which AbortUpload catches.
                client?.Dispose();
            }
        }
    }
}
