/*
 * Builds a single Project from a project asset plus read-only lists of tlseq, bin and smart-bin
 * assets.
 */
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface IProjectUtil
    {
        Project CombineToProject(
            Asset proj_asset, IReadOnlyList<Asset> tlseq_assets,
            IReadOnlyList<Asset> bin_assets, IReadOnlyList<Asset> smartBin_assets);
    }
}
