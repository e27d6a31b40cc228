/*
 * Holds query criteria for clips: asset id, asset type, source id and clip type. Each is a
 * nullable QueryOpeValue.
 */
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public class QueryClipsExpressionSet
	{
		public QueryOpeValue<string>? AssetId { get; set; }
		public QueryOpeValue<AssetType>? AssetType { get; set; }
		public QueryOpeValue<string>? SourceId { get; set; }
		public QueryOpeValue<ClipType>? ClipType { get; set; }
	}
}
