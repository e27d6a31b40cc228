/*
 * Returns sync target records by handing both lookups, for one target host or for all targets, to
 * the asset repository. It keeps no state beyond the injected logger and repository.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;

using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub.AssetStore {

/// <summary>同期ターゲット情報を扱うクラス</summary>
public class SyncTargetService : ISyncTargetService {

    #region Fields

    protected readonly ILogger<SyncTargetService>            logger;
    protected          IAssetRepository                      assetRepo;

    #endregion
    #region Constructors

    /// <summary>
    /// Stores both dependencies as given, with no null checks.
    /// </summary>
    public SyncTargetService(
        ILogger<SyncTargetService>    logger,
        IAssetRepository      assetRepo
    ) {
        this.logger    = logger;
        this.assetRepo = assetRepo;
    }

    #endregion

    /// <summary>同期ターゲット情報を返却する</summary>
    public Task<SyncTarget> GetSyncTarget(string targetHost) => assetRepo.GetSyncTargetAsync(targetHost);

    /// <summary>同期ターゲット情報をすべて返却する</summary>
    public Task<List<SyncTarget>> GetSyncTargets() => assetRepo.EnumSyncTargetsAsync();
}
}
