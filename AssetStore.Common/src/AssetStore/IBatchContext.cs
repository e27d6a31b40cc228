/*
 * Declares the synchronous operations that run inside one repository batch, as handed to the
 * action given to IAssetRepository.InBatchAsync and to IProjectOperator.DeleteProject. It mirrors
 * the repository's reads, queries and searches without tasks. It adds writes: create, update and
 * delete of documents, find-or-create, tombstone purging and custom schema patches. Update and
 * delete work on an IDbDocument read earlier in the batch together with the model. Modified is a
 * settable timestamp held by the context.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.AssetStore
{	
	public interface IBatchContext
	{
		DateTime                                         Modified { get; set; }

		DocumentResult<T>                                GetDocument<T>(string docId, GetDocFlags flags = GetDocFlags.None)  where T : class, IDocument ;
		List<DocumentResult<T>>                          GetDocuments<T>(IList<string> docIds, GetDocFlags flags)  where T : class, IDocument ;

		/// <summary>
		/// Takes triples of document id, stored database document and model, for documents that are
		/// to be updated in the batch.
		/// </summary>
		void                                             PreprocessToBatch<T>(IList<(string, IDbDocument, T)> toBeUpdated) where T : class, IDocument ;
		void                                             CheckRelationTo(string docId);
		/// <summary>
		/// Removes tombstones and reports how many through a CountResult.
		/// </summary>
		CountResult								         PurgeTombstones();
		CheckAssetUpdateResult							 CheckAssetUpdate(CheckAssetUpdateRequest checkRequest, bool retrieveUri, CancellationToken cancellation = default);

		List<string>                                     QueryIds<T>(QueryExpressionSet exp, int? start, int? count ) where T : class, IAssetDocument ;
		List<T>                                          QueryModels<T>(QueryExpressionSet exp, int? start, int? count = null )  where T : class, IAssetDocument ;
		CountResult                                      Count<T>(QueryExpressionSet exp)  where T : class, IAssetDocument;

		List<string>				                     SearchAssetIds(ParameterSet searchParams);
		(List<string>, int)				                 SearchUnusedAliasIds(ParameterSet searchParams);

		/// <summary>
		/// Takes a list of source ids and returns a list of ids.
		/// </summary>
		List<string>		                             SearchUnusedGeneratorIds(IList<string> sourceIds);

		SubDocumentResult                                FindSubDocument(SubDocType subDocType, string subDocId);
		List<Association>                                QueryAssociations(QueryFromAssociation exp, int? start, int? count );
		List<Clip>                                       QueryClips(QueryFromClip exp, int? start = null, int? count = null );
		List<Marker>                                     QueryMarkers(QueryFromMarker exp, int? start = null, int? count = null );



		/// <summary>
		/// Creation needs only the model, while update and delete also need the IDbDocument they
		/// apply to.
		/// </summary>
		IDbOperationResult                               CreateDocument<T>(T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IDocument ;
		(IDbOperationResult repoResult, T savedDoc)      UpdateDocument<T>(IDbDocument dbDoc, T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IDocument ;
		/// <summary>
		/// This overload deletes a document already read into dbDoc, and the overload below it
		/// deletes by id and returns the document as nullable.
		/// </summary>
		IDbOperationResult                               DeleteDocument<T>(IDbDocument dbDoc, T model, DeleteDocFlags flags)  where T : class, IDocument ;

		(IDbOperationResult repoResult, T? doc)						 DeleteDocument<T>(string docId, DeleteDocFlags flags) where T : class, IDocument ;
		/// <summary>
		/// Takes several query expression sets and one model; each returned tuple holds a
		/// repository result, the document marked as the find-or-create key, and the model.
		/// </summary>
		List<(IDbOperationResult, T /*findOrCreateKeyUq*/, T /*model*/)> FindOrCreate<T>(IList<QueryExpressionSet> qes, T model, SaveDocFlags flags = SaveDocFlags.None) where T : class, IAssetDocument ;

		MetadataSchemaList					GetMetadataSchemas(bool? custom);
		/// <summary>
		/// custom is passed as a nullable bool, as in GetMetadataSchemas.
		/// </summary>
		MetadataSchemaList                  PatchCustomMetadataSchemas(MetadataSchemaArrayPatchRequest patchReq, bool? custom);
	}
}
