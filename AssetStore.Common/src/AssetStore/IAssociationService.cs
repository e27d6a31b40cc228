/*
 * Declares the association service, which also holds metadata and attachments. Associations are
 * created under an asset id, and are then read, updated, patched, deleted, queried and counted by
 * their own id. Writes take UpdateDocumentOptions, and reads take GetDocumentOptions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	/// <summary>
	/// アソシエーションサービスのインターフェース
	/// </summary>
	public interface IAssociationService : IMetadataHolderService, IAttachmentHolderService
	{
		/// <summary>
		/// The new association is attached to the asset given by assetId, and the nullable return
		/// allows no association to come back.
		/// </summary>
		Task<Association?>	            CreateAssociation( string assetId, Association association, UpdateDocumentOptions updOpt );
		Task<bool>                      ExistAssociation( string associationId );
		Task<Association?>	            GetAssociation( string associationId, GetDocumentOptions getOpt );
		Task<Association>	            UpdateAssociation( Association association, UpdateDocumentOptions updOpt );
		/// <summary>
		/// Patching needs the current revision string and a JSON patch element, as well as the
		/// association id.
		/// </summary>
		Task<Association>	            PatchAssociation(string associationId, string rev, JsonElement patch, UpdateDocumentOptions updOpt);
		Task				            DeleteAssociation( string associationId, UpdateDocumentOptions updOpt );
		Task<List<Association>>		    QueryAssociations( QueryAssociationsExpressionSet exp, int? start, int? count, GetDocumentOptions getOpt );
		Task<CountResult>	            CountAssociations( QueryAssociationsExpressionSet exp );

		/// <summary>
		/// Carries out many association operations in one request and returns one bulk response.
		/// </summary>
		Task<AssociationBulkResponse>	BulkOperation( AssociationBulkRequest bulkReq, GetDocumentOptions getOpt, UpdateDocumentOptions updOpt );
	}
}
