/*
 * Builds one Project from a project asset and read-only lists of timeline-sequence, bin and smart
 * bin assets.
 */
using System.Collections.Generic;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
	public interface IProjectUtil
	{
		Project CombineToProject(Asset proj_asset, IReadOnlyList<Asset> tlseq_assets, IReadOnlyList<Asset> bin_assets, IReadOnlyList<Asset> smartBin_assets);
	}
}
