/*
 * Option objects passed to document services. A shared base carries the cancellation token, and
 * derived types hold read-only read and update settings whose unset values fall back to
 * AssetStoreConstants defaults.
 */
using System;
using System.Threading;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public class DocumentServiceOptions
    {
        public CancellationToken Cancellation { get; set; }
    }

    public class GetDocumentOptions : DocumentServiceOptions
    {
        /// <summary>
        /// Built with no arguments, so both flags take the constant defaults and the token is
        /// CancellationToken.None.
        /// </summary>
        public static GetDocumentOptions Default { get; } = new GetDocumentOptions();

        public bool MergeWithParent { get; }
        public bool GetMetadataName { get; }

        public GetDocumentOptions(bool? mergeWithParent = null, bool? getMetadataName= null, CancellationToken? cancellation = null)
        {
            MergeWithParent = mergeWithParent ?? AssetStoreConstants.DefaultMergeWithParent;
            GetMetadataName = getMetadataName ?? AssetStoreConstants.DefaultGetMetadataName;
            Cancellation = cancellation ?? CancellationToken.None;
        }
    }

    public class UpdateDocumentOptions : DocumentServiceOptions
    {
        public static UpdateDocumentOptions Default { get; } = new UpdateDocumentOptions();

        public DateTime? Modified { get; }
        public bool PreserveModified { get; }

        /// <summary>
        /// Modified stays null when not given, while PreserveModified falls back to the constant
        /// default.
        /// </summary>
        public UpdateDocumentOptions(DateTime? modified = null, bool? preserveModified = null, CancellationToken? cancellation = null)
        {
            Modified = modified;
            PreserveModified = preserveModified ?? AssetStoreConstants.DefaultPreserveModified;
            Cancellation = cancellation ?? CancellationToken.None;
        }

        /// <summary>
        /// These two map PreserveModified to the matching repository and model-setup flags, with
        /// None or 0 when it is false.
        /// </summary>
        public SaveDocFlags ToSaveDocFlags() => PreserveModified ? SaveDocFlags.PreserveModified : SaveDocFlags.None;
        public AssetModelSetupFlags ToAssetModelSetupFlags() => PreserveModified ? AssetModelSetupFlags.PreserveModified : 0;
    }
}
