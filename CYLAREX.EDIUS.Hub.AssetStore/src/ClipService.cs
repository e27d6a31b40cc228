/*
 * Manages clips that live as a list inside Asset documents: a clip is located through its owning
 * asset, the asset's clips list is changed in memory, and the whole asset document is written
 * back. Each mutation runs inside assetRepo.InBatchAsync, whose callback gets a batch context
 * carrying the modification time, and after the write it pushes a change record built from the new
 * clip and, for updates and deletes, the previous one. Reads go straight to the repository outside
 * any batch, and metadata names are filled in by mdNameResolver afterwards. Bulk requests collect
 * their asset edits in a ClipBulkOpeAssetMap and write the dirty assets only after every operation
 * has been applied.
 */
using System.Text.Json;
using EHCommon;
using EHCommon.CBL;
using EHModels;
using EHModels.CBL;
using CYLAREX.EDIUS.Hub.Repository;
using static EHModels.CBL.MetadataServiceExtensions;
using static CYLAREX.EDIUS.Hub.AssetStoreExtensions;
using static CYLAREX.EDIUS.Hub.Models.BulkChangeExtensions;
using static CYLAREX.EDIUS.Hub.Models.ChangeExtensions;
namespace CYLAREX.EDIUS.Hub;

/// <summary>
/// The repository, model service, logger and change buffer are overridden abstract properties, so
/// the inherited attachment helpers work with the same injected instances as this class.
/// </summary>
public class ClipService : AttachmentServiceHelper, IClipService, IMetadataHolderService, IAttachmentHolderService {
	private IJsonPatchService   jsonPatchSvc;
	private IMetadataNameResolver mdNameResolver;

	protected override  IAssetRepository      assetRepo         { get; }
	protected override  IAssetModelService    modelSvc          { get; }
	protected override  ILogger               logger            { get; }
	protected override  IChangeBuffer         changeBuffer      { get; }

	public ClipService( ILogger<ClipService> logger, IAssetRepository assetRepo, IAssetModelService modelSvc, IJsonPatchService jsonPatchSvc, IMetadataNameResolver mdNameResolver, IChangeBuffer changeBuffer ) {
		this.logger = logger;
		this.assetRepo = assetRepo;
		this.modelSvc = modelSvc;
		this.jsonPatchSvc = jsonPatchSvc;
		this.changeBuffer = changeBuffer;
		this.mdNameResolver = mdNameResolver;
	}



	/// <summary>
	/// Loads the owning asset, lets SetupNewClip prepare the clip against that asset and the batch
	/// time, appends it (creating the list when the asset has none yet), saves the asset and
	/// records a Created change. The returned object is the caller's clip after SetupNewClip has
	/// changed it.
	/// </summary>
	public async Task<Clip> CreateClip( string assetId, Clip clip, UpdateDocumentOptions updOpt )
	{
		await assetRepo.InBatchAsync( updOpt.Modified, context => {
			using var assetResult	= context.GetDocument<Asset>( assetId );
			modelSvc.SetupNewClip( clip, assetResult.model, context.Modified );
			assetResult.model.clips ??= new();
			assetResult.model.clips.Add( clip );
			var opeResult   = context.UpdateDocument( assetResult.dbDoc, assetResult.model ).opeResult;
			var changes     = GetChangeOne( clip.AddAssetInfo( assetResult.model ), ChangeOperation.Created, opeResult, clip.id );
			PushChanges( changes );
		}, updOpt.Cancellation ).ConfigureAwait( false );

		return clip;
	}

	/// <summary>
	/// The lookup result is disposed here; a negative SubDocIdx means no asset holds a clip with
	/// this id.
	/// </summary>
	public async Task<bool> ExistClip( string clipId )
	{
		using var result = await assetRepo.FindSubDocumentAsync( SubDocType.Clip, clipId ).ConfigureAwait( false );
        return result.SubDocIdx >= 0;
    }

	/// <summary>
	/// In-batch lookup that turns a miss into a NotFound error. Callers dispose the returned
	/// result.
	/// </summary>
	private SubDocumentResult _GetClip( IBatchContext context, string clipId )
	{
        var result      = context.FindSubDocument( SubDocType.Clip, clipId );
        if ( result.SubDocIdx < 0 )    throw new EHubException( EHubError.NotFound, $"Clip '{clipId}' is not found." );
        return result;
    }


	/// <summary>
	/// Same lookup as _GetClip but through the repository outside a batch, for read-only callers.
	/// </summary>
	private async Task<SubDocumentResult> _GetClipAsync( string clipId )
	{
		var result      = await assetRepo.FindSubDocumentAsync( SubDocType.Clip, clipId ).ConfigureAwait( false );
        if ( result.SubDocIdx < 0 )    throw new EHubException( EHubError.NotFound, $"Clip '{clipId}' is not found." );
        return result;
    }


	public async Task<Clip> GetClip( string clipId, GetDocumentOptions getOpt ) 
	{
		using var	result  = await _GetClipAsync( clipId ).ConfigureAwait( false );
        // AddAssetInfo adds details of the owning asset to the clip before names are resolved.
        var			clip	= result.Asset.clips![result.SubDocIdx].AddAssetInfo( result.Asset );
        mdNameResolver.GetNames( clip, getOpt );
        return clip;
	}


	/// <summary>
	/// Replaces the whole stored clip with the caller's version, guarded by optimistic concurrency
	/// on the owning asset's revision.
	/// </summary>
	public async Task<Clip> UpdateClip( Clip clip, UpdateDocumentOptions updOpt )
	{
		await assetRepo.InBatchAsync( updOpt.Modified, context => {
			using var result	= _GetClip( context, clip.id );
			// clip.assetRev must equal the asset's current rev, so a client that read the clip
			// before another change to the same asset is rejected.
			EHCommonModelsExtensions.ThrowIfRevisionNotMatched( clip.assetRev, result.Asset.rev );
			modelSvc.SetupExistingClip( clip, result.Asset, context.Modified );
			clip.modified 	= context.Modified;
			// Read before the slot is overwritten on the next line, so the Updated change can
			// carry both the previous and the new clip.
			var oldClip		= result.Asset.clips![result.SubDocIdx].AddAssetInfo( result.Asset );
		    result.Asset.clips[result.SubDocIdx] = clip;
            var opeResult       = context.UpdateDocument( result.DbDoc, result.Asset ).opeResult;
            var changes         = GetChangeOne( clip.AddAssetInfo( result.Asset ), ChangeOperation.Updated, opeResult, clip.id, oldClip );
            PushChanges( changes );
   		}, updOpt.Cancellation ).ConfigureAwait( false );

		return clip;
	}


	/// <summary>
	/// Like UpdateClip, but the new clip is produced by applying a JSON patch to the stored one,
	/// and the revision comes from the rev argument.
	/// </summary>
	public async Task<Clip> PatchClip( string clipId, string rev, JsonElement patch, UpdateDocumentOptions updOpt )
	{
		 // Declared outside the callback so the patched clip can be returned; the null-forgiving
		 // return depends on the callback having run, since any error inside it propagates out of
		 // InBatchAsync.
		 Clip? clip = null;
		await assetRepo.InBatchAsync( updOpt.Modified, context => {
			using var result	= _GetClip( context, clipId );
			EHCommonModelsExtensions.ThrowIfRevisionNotMatched( rev, result.Asset.rev );
			clip				= jsonPatchSvc.ApplyJsonPatch( result.Asset.clips![result.SubDocIdx], patch );
			modelSvc.SetupExistingClip( clip, result.Asset, context.Modified );
			clip.modified 		= context.Modified;
			// Taken before the slot is replaced, so the change record holds the clip as it was
			// read from the asset.
			var oldClip			= result.Asset.clips[result.SubDocIdx].AddAssetInfo( result.Asset );
			result.Asset.clips[result.SubDocIdx] = clip;
            var opeResult       = context.UpdateDocument( result.DbDoc, result.Asset ).opeResult;
            var changes         = GetChangeOne( clip.AddAssetInfo( result.Asset ), ChangeOperation.Updated, opeResult, clip.id, oldClip );
            PushChanges( changes );
		}, updOpt.Cancellation ).ConfigureAwait( false );

		return clip!;
	}


	public async Task DeleteClip( string clipId, UpdateDocumentOptions updOpt )
	{
		await assetRepo.InBatchAsync( updOpt.Modified, context => {
			using var result	= _GetClip( context, clipId );
			// Captured with asset info before RemoveAt, because after removal the index no longer
			// points at this clip.
			var oldClip			= result.Asset.clips![result.SubDocIdx].AddAssetInfo( result.Asset );
			result.Asset.clips.RemoveAt( result.SubDocIdx );
            var opeResult       = context.UpdateDocument( result.DbDoc, result.Asset ).opeResult;
            var changes         = GetChangeOne( oldClip, ChangeOperation.Deleted, opeResult, oldClip.id );
            PushChanges( changes );
		}, updOpt.Cancellation ).ConfigureAwait( false );
	}


	public async Task<List<Clip>> QueryClips( QueryClipsExpressionSet? exp, int? start, int? count, GetDocumentOptions getOpt )
	{
		// exp may be null; the conversion to the repository's query form is left to
		// ToRepoQueryExpressionSet.
		var repoQuery	= exp.ToRepoQueryExpressionSet();
		var	result		= await assetRepo.QueryClipsAsync( repoQuery, start, count, getOpt.Cancellation ).ConfigureAwait( false );
        mdNameResolver.GetNames( result, getOpt );
		return result;
	}

	public Task<CountResult> CountClips( QueryClipsExpressionSet? exp )
	{
		var repoQuery	= exp.ToRepoQueryExpressionSet();
        return assetRepo.CountClipsAsync( repoQuery );

	}

	/// <summary>
	/// Runs every operation in one batch in three passes: apply each operation to cached asset
	/// models, write the dirty assets, then fill each result from the saved state. Any error, such
	/// as an unknown operation type, a missing assetId or a failed revision check, escapes the
	/// callback and stops the whole request.
	/// </summary>
	public async Task<ClipBulkResponse> BulkOperation( ClipBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt )
	{
        var bulkRes	= new ClipBulkResponse	{ results = new() };

		await assetRepo.InBatchAsync( updOpt.Modified, context => {
            // The map caches loaded assets for this batch, so several operations on clips of the
            // same asset change one shared model.
            using var assetMap = new ClipBulkOpeAssetMap( assetRepo, context );
            foreach ( var ope in bulkReq.operations ) {
                getOpt.Cancellation.ThrowIfCancellationRequested();
                // Exactly one result is added per operation, which keeps results aligned with
                // operations for the Zip in the third pass.
                var result	= new DocResult<Clip> { ope = ope.ope, id = ope.id };
                switch ( ope.ope ) {
                case DocOperationType.Read :
                    using ( var subDocResult	= context.FindSubDocument( SubDocType.Clip, ope.id ) ) {
                        // A missing clip is not an error for Read; the result is returned with doc
                        // left null.
                        if ( subDocResult.SubDocIdx >= 0 ) {
                            result.doc 	        = subDocResult.Asset.clips![subDocResult.SubDocIdx].AddAssetInfo( subDocResult.Asset );
                        }
                    }
                    break;
                case DocOperationType.Create :
                    if ( string.IsNullOrEmpty( ope.assetId ) )    throw new EHubException( EHubError.BadArg, "assetId cannot be empty in Create operation." );
                    var asset				= assetMap.GetAsset( ope.assetId );
                    modelSvc.SetupNewClip( ope.doc!, asset, context.Modified );
                    asset.clips ??= new();
                    asset.clips.Add( ope.doc! );
                    // Read after SetupNewClip, because the third pass finds the created clip again
                    // by this id.
                    result.id   = ope.doc!.id;
					break;
				case DocOperationType.Update :{
					// GetClip checks ope.rev against the owning asset and returns the asset, the
					// clip index and the repository result.
					var (asset, idx, _)	= assetMap.GetClip( ope.doc!.id, ope.rev );
	                modelSvc.SetupExistingClip( ope.doc, asset, context.Modified );
					ope.doc.modified 	= context.Modified;
	                var tmp 			= asset.clips![idx].AddAssetInfo( asset );
	                asset.clips[ idx ] 	= ope.doc;
	                // After this swap ope.doc holds the previous clip with asset info, while the
	                // new clip sits in the asset.
	                ope.doc 			= tmp;
                    result.id           = ope.doc.id;
				}	break;
				case DocOperationType.Patch :{
	                var (asset, idx, _)	= assetMap.GetClip( ope.id, ope.rev );
	                var clip            = asset.clips![ idx ];
	                // A deep clone keeps the pre-patch state in ope.doc, because the patch below
	                // works on the stored clip.
	                ope.doc		 		= clip.DeepClone().AddAssetInfo( asset );
	                if ( ope.patch != null ) clip = jsonPatchSvc.ApplyJsonPatch( clip, ope.patch.Value );
	                // PatchMetadataPropertiesメソッドは、Asset、Clipに同じ挙動をしているので、Clipに複製して使う
                    if ( ope.metadataPropertyPatches != null ) {
                        // Parent assets are fetched through the map, so a parent already loaded in
                        // this batch is reused.
                        var parentProperties	= GetParentMetadataProperties( clip, asset, new GetDocumentOptions( ope.mergeWithParent ), id => assetMap.GetAsset( id, true ) );
                        MetadataServiceExtensions.PatchMetadataProperties( clip, parentProperties, ope.metadataPropertyPatches );
                    }
                    modelSvc.SetupExistingClip( clip, asset, context.Modified );
	                clip.modified 		= context.Modified;
	                asset.clips[ idx ] 	= clip;
				}	break;
				case DocOperationType.ReadDelete :{
	                var (asset, idx, _)	= assetMap.GetClip( ope.id, ope.rev );
					// The owning asset id is saved on the operation so the third pass can find
					// that asset after the clip is gone.
					ope.assetId		 	= asset.id;
	                ope.doc	 			= asset.clips![ idx ];
	                asset.clips.RemoveAt( idx );
	               }break;
                case DocOperationType.Query :{
                    var query			= new QueryClipsExpressionSet {
                                                AssetId  	= QueryExtensions.ToQueryOpeValue( ope.assetId ),
                                                SourceId 	= QueryExtensions.ToQueryOpeValue( ope.clipSourceId )
                                            };
					// Queries run through the batch context, filtered by assetId and clipSourceId.
					result.docs       	= context.QueryClips( query.ToRepoQueryExpressionSet() );
					result.ids          = result.docs.Select( x => x.id! ).ToList();
                } break;
                default : throw new EHubException( EHubError.BadArg, $"Operation Type '{ope.ope}' is not supported." );
                }
                bulkRes.results.Add( result );
            }

            foreach ( var dirty in assetMap.GetDirtyValues() ) {
                // Each dirty asset is saved once, and its repository result is kept on the map
                // entry for the third pass.
                dirty.repoResult = context.UpdateDocument( dirty.dbDoc, dirty.model ).opeResult;
            }

            foreach ( var (ope, result) in bulkReq.operations.Zip( bulkRes.results ) ) {
                switch ( ope.ope ) {
                case DocOperationType.Create
                or   DocOperationType.Update
                or   DocOperationType.Patch :{
                    // A null rev skips the revision check here, since the assets' revisions
                    // changed in the write step; result.id was set in the first pass for each of
                    // these operation types.
                    var (asset, idx, opeResult) = assetMap.GetClip( result.id, null );
                    result.doc        = asset.clips![idx].AddAssetInfo( asset );
                    result.repoResult = opeResult;
                }   break;
                case DocOperationType.ReadDelete :{
                    var asset           = assetMap.Find( ope.assetId );
                    // The removed clip gets asset info from the cached asset, using the id saved
                    // during the first pass.
                    ope.doc!.AddAssetInfo( asset );
                } break;
                }
            }

            var	changes = bulkReq.GetBulkChanges( bulkRes );
            PushChanges( changes );
        }, getOpt.Cancellation ).ConfigureAwait( false );

		// Names are resolved after the batch has finished, for both single documents and query
		// lists.
		if ( getOpt.GetMetadataName ) {
            foreach ( var result in bulkRes.results ) {
                mdNameResolver.GetNames( result.doc );
                mdNameResolver.GetNames( result.docs );
            }
		}

		return bulkRes;
	}


	public async Task<MetadataPropArrayPatchResult> GetMetadataProperties( string resId, GetDocumentOptions getOpt )
	{
		using var	result		= await _GetClipAsync( resId ).ConfigureAwait( false );
        var         clip		= result.Asset.clips![result.SubDocIdx];
        IEnumerable<MetadataProperty>?	parentProperties 	= null;
        // The parent is the asset named by clip.sourceId, loaded separately; without
        // MergeWithParent or a sourceId only the clip and its owning asset are used.
        if ( getOpt.MergeWithParent && !string.IsNullOrEmpty( clip.sourceId ) ) {
			var asset				= await assetRepo.GetModelAsync<Asset>( clip.sourceId ).ConfigureAwait( false );
			parentProperties		= asset.MergeAssetProperties();
        }
		var pgResult    	= MetadataServiceExtensions.GetMetadataProperties( clip, result.Asset, parentProperties );
        mdNameResolver.GetNames( pgResult.results, getOpt );
        return pgResult;
	}



    /// <summary>
    /// The getAsset delegate chooses how the parent asset is loaded, through the bulk asset map or
    /// the batch context, so either caller reuses its own cache. The merged properties are turned
    /// into an array once.
    /// </summary>
    IReadOnlyList<MetadataProperty>? GetParentMetadataProperties( Clip clip, Asset asset, GetDocumentOptions getOpt, Func<string, Asset> getAsset )
    {
        IReadOnlyList<MetadataProperty>?	parentProperties 	= null;
        if ( getOpt.MergeWithParent && !string.IsNullOrEmpty( clip.sourceId ) ) {
            var parentAsset			= getAsset( clip.sourceId! );
			parentProperties 		= parentAsset.MergeAssetProperties().ToArray();
		}
        return parentProperties;
    }

	async Task<MetadataPropArrayPatchResult> IMetadataHolderService.PatchMetadataProperties( string resId, MetadataPropArrayPatchRequest patchReq, DateTime? modified, GetDocumentOptions getOpt )
	{
		MetadataPropArrayPatchResult? result	= null;
		await assetRepo.InBatchAsync( modified, context => {
			using var	subDocResult= _GetClip( context, resId );
            var         clip		= subDocResult.Asset.clips![subDocResult.SubDocIdx];
            // A deep clone is taken before setup and patching change the stored clip in place, so
            // the change record keeps the old values.
            var         oldClip     = clip.DeepClone().AddAssetInfo( subDocResult.Asset );
            modelSvc.SetupExistingClip( clip, subDocResult.Asset, context.Modified );
            clip.modified 			= context.Modified;
            var         parentProperties	= GetParentMetadataProperties( clip, subDocResult.Asset, getOpt, id => context.GetModel<Asset>( id ) );
            // The extension method applies the patch, writes the asset through the context and
            // returns the patch result through the out parameter.
            var opeResult       = MetadataServiceExtensions.PatchMetadataProperties( 
                                        clip, context, subDocResult.Asset, subDocResult.DbDoc, parentProperties, patchReq, out result ).opeResult;
            var changes         = GetChangeOne( clip.AddAssetInfo( subDocResult.Asset ), ChangeOperation.Updated, opeResult, clip.id, oldClip );
            PushChanges( changes );
		}, getOpt.Cancellation ).ConfigureAwait( false );
		
        // result is set inside the callback; names are resolved only after the batch has
        // completed.
        mdNameResolver.GetNames( result!.results, getOpt );
        return result;
	}


	public async Task<Attachment> CreateAttachment( string resId, Attachment attachment, UpdateDocumentOptions updOpt )
	{
        await assetRepo.InBatchAsync( updOpt.Modified, context => {
			using var	subDocResult= _GetClip( context, resId );
            var			clip		= subDocResult.Asset.clips![subDocResult.SubDocIdx];
            // The inherited helper does the work with the owning asset and its database document;
            // its return value replaces the caller's attachment.
            attachment				= CreateAttachment( context, subDocResult.Asset, clip, subDocResult.DbDoc, attachment );
		}, updOpt.Cancellation ).ConfigureAwait( false );
		return attachment;
	}


	public Task<List<SearchDataSchema>> GetClipSearchSchemas()
        => assetRepo.GetClipSearchSchemasAsync();


	public async Task<ClipSearchResult> SearchClips( Models.Search.ParameterSet searchParams, GetDocumentOptions getOpt )
    {
		var	result	= await assetRepo.SearchClipsAsync( searchParams, getOpt.MergeWithParent, getOpt.Cancellation ).ConfigureAwait( false );
        mdNameResolver.GetNames( result.clips, getOpt );
		return result;
    }

    public Task<ClipSearchGroupResult> ClipSearchGroupBy( Models.Search.ParameterSet searchParams, CancellationToken cancellation )
        => assetRepo.SearchClipsGroupByAsync( searchParams, cancellation );


	/// <summary>
	/// Moves the clips named in sourceIds so they sit in that order before destinationId, or at the
	/// end of the list when destinationId is empty. All ids must belong to the asset that owns the
	/// first one.
	/// </summary>
	public Task ReorderClips( ReorderRequest reorder, CancellationToken cancellation )
	{
		// The owning asset is found through sourceIds[0], so an empty list cannot be handled.
		if ( reorder.sourceIds.IsNullOrEmpty() )	throw new EHubException( EHubError.BadArg );
  
		return assetRepo.InBatchAsync( context => {
			using var	result		= _GetClip( context, reorder.sourceIds[0] );
			EHCommonModelsExtensions.ThrowIfRevisionNotMatched( reorder.rev, result.Asset.rev );

			// Only ids are kept, enough for the no-change check and for working out order changes
			// later.
			var	orgList			= result.Asset.clips!.Select( x => new Clip { id = x.id } ).ToArray();
			var	clips			= reorder.sourceIds.Select( id => {
										// Each moved clip is taken out of the list, so any id not
										// in this asset raises BadArg.
										var c = result.Asset.clips!.FindAndRemove( x => x.id == id );
										if ( c == null )	throw new EHubException( EHubError.BadArg, $"'{id}' not found" );
										return c;
									}).ToArray();

			// The destination is searched after the moved clips were removed, so a destination
			// that is itself being moved is reported as not found. Example: [A,B,C,D], sourceIds
			// [D,B], destination A leaves [A,C], index 0, result [D,B,A,C].
			var	dstInx			= string.IsNullOrEmpty( reorder.destinationId )
									? result.Asset.clips!.Count
									: result.Asset.clips!.FindIndex( x => x.id == reorder.destinationId );
			if ( dstInx < 0 )	throw new EHubException( EHubError.BadArg, $"'{reorder.destinationId}' not found" );

			result.Asset.clips.InsertRange( dstInx, clips );

	        // When the ids end up in their original order, nothing is saved and no changes are
	        // pushed.
	        if ( orgList.SequenceEqual( result.Asset.clips,  new IdEqComparer<Clip>() ) ) {
				return;
	        }

			var opeResult			= context.UpdateDocument( result.DbDoc, result.Asset ).opeResult;
			// Changes are worked out by comparing the new clip order with the original id
			// snapshot.
			var	changes				= result.Asset.GetClipOrderChanges( orgList ).ToList();
            PushChanges( changes );
		}, cancellation );
    }
}
