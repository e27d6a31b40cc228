/*
 * Holds query criteria for associations: asset id and type, association URI and type, and file and
 * disk ids. Each is a nullable QueryOpeValue.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public class QueryAssociationsExpressionSet
	{
		public QueryOpeValue<string>? AssetId { get; set; }
		public QueryOpeValue<AssetType>? AssetType { get; set; }
		public QueryOpeValue<string>? AssociationUri { get; set; }
		/// <summary>
		/// File and disk ids are separate criteria from the asset and association ones above.
		/// </summary>
		public QueryOpeValue<AssociationType>? AssociationType { get; set; }

		public QueryOpeValue<string>? FileId { get; set; }
		public QueryOpeValue<string>? DiskId { get; set; }
	}
}
