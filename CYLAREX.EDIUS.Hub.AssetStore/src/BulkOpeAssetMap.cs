
/*
 * Caches the asset documents of one batch by asset id and records which of them have been touched
 * for writing. `GetAsset` loads a document through the batch context on first request and marks it
 * dirty unless it is read for cache only. `GetDirtyValues` gives the entries the caller still has
 * to write, and `Dispose` disposes each cached document. The association subclass looks first in
 * cached assets, then by sub-document lookup, and checks the revision before returning the index.
 */
namespace CYLAREX.EDIUS.Hub
{
  public class BulkOpeAssetMap : IDisposable
  {
    public class ValueType
    {
      public CYLAREX.EDIUS.Hub.Repository.IDbDocument dbDoc;
      public CYLAREX.EDIUS.Hub.Models.Asset model;
      public CYLAREX.EDIUS.Hub.Repository.IDbOperationResult repoResult;

      /// <summary>
      /// True once the entry has been requested for change, meaning it should be written back.
      /// </summary>
      public bool dirty;
    }

    protected AssetStore.IAssetRepository assetRepo;
    protected AssetStore.IBatchContext context;

    /// <summary>
    /// There is one entry per asset id, so repeated requests share the same model object.
    /// </summary>
    protected Dictionary<string, ValueType> assetMap = new Dictionary<string, ValueType>();

    public BulkOpeAssetMap(AssetStore.IAssetRepository assetRepo, AssetStore.IBatchContext context)
    {
      this.assetRepo = assetRepo;
      this.context = context;
    }

    public void Dispose()
    {
      foreach (var (i, value) in assetMap)
      {
        value.dbDoc?.Dispose();
      }
    }

    public IEnumerable<ValueType> GetDirtyValues()
    {
      return assetMap.Values.Where(x => x.dirty);
    }

    /// <summary>
    /// This does not mark the entry dirty, and it throws `KeyNotFoundException` for an asset that
    /// was never loaded.
    /// </summary>
    public Models.Asset Find(string assetId)
    {
      return assetMap[assetId].model;
    }

    protected void AddAsset(Repository.IDbDocument dbDoc, Models.Asset model)
    {
      // An existing entry is kept and only marked dirty; the passed document and model are not
      // stored.
      if (assetMap.TryGetValue(model.id, out var tmp))
      {
        tmp.dirty = true;
        return;
      }

      assetMap.Add(model.id, new ValueType()
      {
        dbDoc = dbDoc,
        model = model,
        dirty = true,
      });
    }

    public Models.Asset GetAsset(string assetId, bool forCache = false)
    {
      if (assetMap.TryGetValue(assetId, out var tmp))
      {
        // Cache-only reads leave the flag alone, but a later normal read sets it: `GetAsset("a",
        // true)` then `GetAsset("a")` leaves "a" dirty.
        if (!forCache)
        {
          tmp.dirty = true;
        }
        return tmp.model;
      }

      var docResult = context.GetDocument<Models.Asset>(assetId);
      assetMap.Add(assetId, new ValueType()
      {
        dbDoc = docResult.dbDoc!,
        model = docResult.model,
        dirty = !forCache,
      });
      return docResult.model;
    }
  }

  public class AssociationBulkOpeAssetMap : BulkOpeAssetMap
  {
    public AssociationBulkOpeAssetMap(AssetStore.IAssetRepository assetRepo, AssetStore.IBatchContext context)
      : base(assetRepo, context)
    {
    }

    public (Models.Asset? model, int idx, Repository.IDbOperationResult? repoResult) GetAssociation(string associationId, string assetRev)
    {
      (Models.Asset? model, Repository.IDbOperationResult? repoResult) tmp = (null, null);

      // The first cached asset holding the association is used and marked dirty.
      foreach (var (i, value) in assetMap)
      {
        if (value.model.associations?.Find(x => x.id == associationId) != null)
        {
          value.dirty = true;
          tmp = (value.model, value.repoResult);
          break;
        }
      }

      if (tmp.model == null)
      {
        // On this path `repoResult` stays null.
        var subordinatedResult = context.FindSubDocument(CYLAREX.EDIUS.Hub.AssetStore.SubDocType.Association, associationId);
        if (subordinatedResult.SubDocIdx < 0)
        {
          throw new EHubException(EHubError.NotFound, "Association '" + associationId + "' is not found.");
        }
        AddAsset(subordinatedResult.DbDoc, subordinatedResult.Asset);
        // This reads from the map instead of the lookup result, so an already cached entry for
        // that asset takes precedence.
        tmp.model = assetMap[subordinatedResult.Asset.id].model;
      }

      // check assetRev

      assetRev.ThrowIfRevisionNotMatched(tmp.model!.rev);

      int idx = tmp.model!.associations!.FindIndex(x => x.id == associationId);

      return (tmp.model, idx, tmp.repoResult);
    }
  }
}
