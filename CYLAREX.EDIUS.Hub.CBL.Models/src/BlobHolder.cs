/*
 * Wraps a Couchbase Lite dictionary and a key so that the blob stored under that key can be opened
 * as a stream or identified by a key derived from its digest.
 */
using System;
using System.IO;
using CYLAREX.EDIUS.Hub.Models;
using Couchbase.Lite;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class BlobHolder : IBlobHolder, ICBLBlobHolder
    {
        private IDictionaryObject dict;
        private String key;
        public bool DeepEquals(IBlobHolder value)
        {
            // A holder that is not an ICBLBlobHolder yields null here, so it matches only when
            // this blob's key is also null.
            return BlobKey == (value as ICBLBlobHolder)?.BlobKey;
        }

        public Stream GetBlob()
        {
            var blob = dict.GetBlob(key);
            if (blob == null)
            {
                return null;
            }
            return blob.ContentStream;
        }

        public string BlobKey
        {
            get
            {
                return Utility.GetKeyFromDigest(dict.GetBlob(key)?.Digest);
            }
        }

        public BlobHolder(IDictionaryObject dict, String key)
        {
            this.dict = dict;
            this.key = key;
        }
    }
}
