/*
 * Option objects for document reads and updates: each carries a cancellation token, and null
 * constructor arguments fall back to AssetStoreConstants defaults and CancellationToken.None.
 */
using System;
using System.Threading;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class DocumentServiceOptions
    {
        public CancellationToken Cancellation { get; set; }
    }
    public class GetDocumentOptions : DocumentServiceOptions
    {
        /// <summary>
        /// Example: new GetDocumentOptions(true) keeps MergeWithParent true and takes
        /// GetMetadataName from the constant default.
        /// </summary>
        public GetDocumentOptions(bool? mergeWithParent = default, bool? getMetadataName = default, CancellationToken? cancellation = default)
        {
            MergeWithParent = mergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent;
            GetMetadataName = getMetadataName ?? AssetStoreConstants.DefaultGetMetadataName;
            Cancellation = cancellation ?? CancellationToken.None;
        }

        public bool MergeWithParent { get; }
        public bool GetMetadataName { get;  }
        /// <summary>
        /// Shared instance built from all-null arguments, so it holds only the defaults.
        /// </summary>
        public static GetDocumentOptions Default { get; } = new(null, null, null);
    }

    public class UpdateDocumentOptions : DocumentServiceOptions
    {
        public UpdateDocumentOptions(DateTime? modified = default, bool? preserveModified = default, CancellationToken? cancellation = default)
        {
            // Modified has no default and stays null when not given.
            Modified = modified;
            PreserveModified = preserveModified ?? AssetStoreConstants.DefaultPreserveModified;
            Cancellation = cancellation ?? CancellationToken.None;
        }

        public DateTime? Modified { get; }
        public bool PreserveModified { get; }
        /// <summary>
        /// Maps PreserveModified to the save flags: false gives None, true gives PreserveModified;
        /// ToAssetModelSetupFlags does the same for setup flags.
        /// </summary>
        public SaveDocFlags ToSaveDocFlags()
        {
            if (!PreserveModified)
                return SaveDocFlags.None;
            else
                return SaveDocFlags.PreserveModified;
        }
        public AssetModelSetupFlags ToAssetModelSetupFlags()
        {
            if (!PreserveModified)
                return AssetModelSetupFlags.None;
            else
                return AssetModelSetupFlags.PreserveModified;
        }
        public static UpdateDocumentOptions Default { get; } = new(null, null, null);
    }
}
