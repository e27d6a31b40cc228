/*
 * Holds the result wrappers that pair a database document with its model form, plus the options
 * passed when initializing the store; disposing a wrapper releases only its database document.
 */
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class DocumentResult<T> : IDisposable where T : IDocument
    {
        public IDbDocument? dbDoc { get; set; }
        public T? model { get; set; }

        /// <summary>
        /// Only dbDoc is disposed; model is left as is, and a null dbDoc is skipped.
        /// </summary>
        public void Dispose()
        {
            dbDoc?.Dispose();
        }
    }

    public class SubDocumentResult : IDisposable
    {
        public IDbDocument? DbDoc { get; set; }              // 内部Markerを含むAssetを一時的に必要なメソッドがあるので、両方とも必要。 
        public Asset? Asset { get; set; }                    // 内部Markerを含むAssetを一時的に必要なメソッドがあるので、両方とも必要。 
        public SubDocType SubDocType { get; set; }
        /// <summary>
        /// Starts at -1 until a caller assigns a sub-document index.
        /// </summary>
        public int SubDocIdx { get; set; } = -1;
        public bool? originalMarker { get; set; }
        public List<Marker>? Markers { get; set; }
        public IMetadataHolder? MetadataHolder { get; set; }
        public IAttachmentHolder? AttachmentHolder { get; set; }
        public Attachment? Attachment { get; set; }          

        /// <summary>
        /// Disposes only DbDoc; Asset, Markers and the other references are not touched.
        /// </summary>
        public void Dispose()
        {
            DbDoc?.Dispose();
        }
    }

    public class InitializeParams
    {
        public List<MetadataSchema>? Schemas { get; set; }
        public CancellationToken CancelToken { get; set; }
        public Action<string, int, int>? OnProgress { get; set; }
    }
}
