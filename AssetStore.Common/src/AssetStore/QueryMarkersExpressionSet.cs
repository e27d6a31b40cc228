/*
 * Holds query criteria for markers by asset, association or clip id, asset type and marker type.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public class QueryMarkersExpressionSet
	{
		public QueryOpeValue<string>? AssetId { get; set; }
		public QueryOpeValue<string>? AssociationId { get; set; }
		public QueryOpeValue<string>? ClipId { get; set; }
		public QueryOpeValue<AssetType>? AssetType { get; set; }
		public QueryOpeValue<MarkerType>? MarkerType { get; set; }
		/// <summary>
		/// A plain nullable bool rather than a QueryOpeValue, so it is a switch rather than a match
		/// criterion.
		/// </summary>
		public bool? MergeWithParent { get; set; }
	}
}
