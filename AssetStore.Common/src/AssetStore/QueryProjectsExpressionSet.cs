/*
 * Holds query criteria for projects: asset id and type, association URI and type, and relation URI
 * and type. Each is a nullable QueryOpeValue.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public class QueryProjectsExpressionSet
	{
		public QueryOpeValue<string>? AssetId { get; set; }
		public QueryOpeValue<AssetType>? AssetType { get; set; }
		public QueryOpeValue<string>? AssociationUri { get; set; }
		public QueryOpeValue<AssociationType>? AssociationType { get; set; }
		public QueryOpeValue<string>? RelationUri { get; set; }
		public QueryOpeValue<RelationType>? RelationType { get; set; }

	}
}
