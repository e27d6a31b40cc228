/*
 * Prepares asset, association, clip, marker, attachment and project models before they are stored.
 * It fills in missing IDs from the ID service, stamps created and modified times, walks nested
 * children, and rejects invalid entities by throwing an InvalidArg EHubException. Each public
 * Setup method chooses a Mode and hands off to a private Setup method, and those recurse through
 * the children. Most nested children get FillID added, so they receive IDs even when their parent
 * is an existing entity. New entities use UpdateDate, which overwrites dates, while existing ones
 * use FillDate, which only fills nulls. Validation runs after filling, so generated IDs and dates
 * are in place before the checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub;

public class AssetModelService : IAssetModelService
{
    /// <summary>
    /// Internal control bits for the setup walk. Public AssetModelSetupFlags values are cast
    /// numerically into this enum, so a caller flag sets whichever bit has the same value. Where
    /// both UpdateDate and FillDate are set, UpdateDate wins.
    /// </summary>
    [Flags]
    private enum Mode
    {
        None = 0,
        PreserveModified = 1,
        FillID = 256,
        FillDate = 512,
        UpdateDate = 1024,
        UpsertAttachment = 2048,
    }

    /// <summary>
    /// Source of new IDs. It is called only when FillID is set and the entity's ID is null or
    /// empty.
    /// </summary>
    protected IIDService idSvc;

    public AssetModelService(IIDService idSvc)
    {
        this.idSvc = idSvc;
    }

    public void SetupNewAsset<T>(T model, DateTime created, AssetModelSetupFlags flags) where T : class, IAssetDocument
    {
        // UpdateDate overwrites both dates. If the caller's flags carry PreserveModified, an
        // already set modified value is kept and later reused as the modified time for the
        // children.
        SetupAssetT((Mode)flags | Mode.FillID | Mode.UpdateDate, model, created);
    }

    public void SetupExistingAsset<T>(T model, DateTime modified) where T : class, IAssetDocument
    {
        SetupAssetT(Mode.FillDate, model, modified);
    }

    public void SetupNewAssociation(Association model, Asset asset, DateTime created)
    {
        // The same time is passed as both created and modified. The asset argument lets
        // SetupAssociation guess a media type.
        SetupAssociation(Mode.FillID | Mode.UpdateDate, model, asset, created, created);
    }

    public void SetupExistingAssociation(Association model, Asset asset, DateTime modified)
    {
        SetupAssociation(Mode.FillDate, model, asset, modified, modified);
    }

    public void SetupNewClip(Clip model, Asset asset, DateTime created)
    {
        SetupClip(Mode.FillID | Mode.UpdateDate, model, created);
    }

    public void SetupExistingClip(Clip model, Asset asset, DateTime modified)
    {
        SetupClip(Mode.FillDate, model, modified);
    }

    public void SetupNewMarker(Marker model, DateTime created)
    {
        SetupMarker(Mode.FillID | Mode.UpdateDate, model, created);
    }

    public void SetupExistingMarker(Marker model, DateTime modified)
    {
        SetupMarker(Mode.FillDate, model, modified);
    }

    public void SetupNewAttachment(Attachment model, DateTime created)
    {
        // UpsertAttachment makes content mandatory. Attachments reached through a parent never
        // carry this bit, so only direct attachment setup requires content.
        SetupAttachment(Mode.FillID | Mode.UpdateDate | Mode.UpsertAttachment, model, created);
    }

    public void SetupExistingAttachment(Attachment model, DateTime modified)
    {
        SetupAttachment(Mode.FillDate | Mode.UpsertAttachment, model, modified);
    }

    public void SetupNewProject(Project model, DateTime created, AssetModelSetupFlags flags)
    {
        // Unlike SetupNewAsset, FillID is not added here, so the project's own ID must already be
        // set; ValidateProject rejects an empty one.
        SetupProject((Mode)flags | Mode.UpdateDate, model, created);
    }

    public void SetupExistingProject(Project model, DateTime modified)
    {
        SetupProject(Mode.FillDate, model, modified);
    }

    /// <summary>
    /// A null ID passes this check, and each entity's own validator decides whether an ID is
    /// required. For example, "a:b" and "_x" are rejected, while "ab" passes.
    /// </summary>
    private void ValidateEntityID(string? id)
    {
        if (id?.StartsWith('_') == true)
        {
            throw new EHubException(EHubError.InvalidArg, id + " starts '_'");
        }
        if (id?.Contains(':') == true)
        {
            throw new EHubException(EHubError.InvalidArg, id + " contains ':'");
        }
    }

    /// <summary>
    /// The asset ID is checked only for format, not for presence. A SmartBin asset must also carry
    /// a metadata property keyed by Asset.SmartBinParameterKey.
    /// </summary>
    private void ValidateAsset(Asset asset)
    {
        if (!asset.assetType.HasValue)
        {
            throw new EHubException(EHubError.InvalidArg, "'assetType' is missing in Asset.");
        }
        if (asset.assetType == AssetType.SmartBin)
        {
            if (asset.metadata?.properties?.Find(x => x.key == Asset.SmartBinParameterKey) == null)
            {
                throw new EHubException(EHubError.InvalidArg, "'" + Asset.SmartBinParameterKey + "' MetadataProperty is missing in SmartBin Asset.");
            }
        }
        ValidateEntityID(asset.id);
    }

    private void ValidateAssociation(Association association)
    {
        // A uri is required only in the Ready state; other states may leave it empty.
        if (association.state == AssociationState.Ready && string.IsNullOrEmpty(association.uri))
        {
            throw new EHubException(EHubError.InvalidArg, "'uri' is missing even though state is 'Ready'.");
        }
        if (!association.type.HasValue)
        {
            throw new EHubException(EHubError.InvalidArg, "'type' is missing in Association.");
        }
        ValidateEntityID(association.id);
    }

    private void ValidateProject(Project project)
    {
        if (string.IsNullOrEmpty(project.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in Project.");
        }
        ValidateEntityID(project.id);
        // Null child lists are skipped, although SetupProject replaces them with empty lists
        // before it calls this.
        project.tlsequences?.ForEach(tlseq =>
        {
            ValidateTLSequence(tlseq);
        });
        project.bins?.ForEach(bin =>
        {
            ValidateBin(bin);
        });
        project.smartBins?.ForEach(smartBin =>
        {
            ValidateSmartBin(smartBin);
        });
    }

    private void ValidateTLSequence(TLSequence tlseq)
    {
        if (string.IsNullOrEmpty(tlseq.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in TLSequence.");
        }
        ValidateEntityID(tlseq.id);
    }

    private void ValidateBin(Bin bin)
    {
        if (string.IsNullOrEmpty(bin.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in Bin.");
        }
        ValidateEntityID(bin.id);
    }

    private void ValidateSmartBin(SmartBin smartBin)
    {
        if (string.IsNullOrEmpty(smartBin.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in SmartBin.");
        }
        // A SmartBin needs a search query as well as an ID.
        if (smartBin.search?.query == null)
        {
            throw new EHubException(EHubError.InvalidArg, "'search.query' is missing in SmartBin.");
        }
        ValidateEntityID(smartBin.id);
    }

    private void ValidateClip(Clip clip)
    {
        if (string.IsNullOrEmpty(clip.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in Clip.");
        }
        ValidateEntityID(clip.id);
    }

    private void ValidateMarker(Marker marker)
    {
        if (string.IsNullOrEmpty(marker.id))
        {
            throw new EHubException(EHubError.InvalidArg, "'id' is missing in Marker.");
        }
        if (marker.deleted != true) // Deletion marker does not have these values
        {
            if (!marker.markerType.HasValue)
            {
                throw new EHubException(EHubError.InvalidArg, "'markerType' is missing in Marker.");
            }
        }
        ValidateEntityID(marker.id);
    }

    private void ValidateMetadata(IMetadataHolder mdh)
    {
    }

    private void ValidateAttachment(Mode mode, Attachment attachment)
    {
        if (mode.HasFlag(Mode.UpsertAttachment))
        {
            if (attachment.content == null)
            {
                throw new EHubException(EHubError.InvalidArg, "'content' is missing in Attachment.");
            }
        }
        ValidateEntityID(attachment.id);
    }

    /// <summary>
    /// Example with a call time of 12:00 and a stored modified of 10:00. UpdateDate alone gives
    /// 12:00, and UpdateDate with PreserveModified keeps 10:00. FillDate keeps 10:00 and would set
    /// 12:00 only if the value were null. With neither bit set, nothing changes.
    /// </summary>
    private void SetupModified<T>(Mode mode, T model, DateTime modified) where T : class, IModifiedHolder
    {
        if ((mode & Mode.UpdateDate) != 0)
        {
            if (model.modified is null || !mode.HasFlag(Mode.PreserveModified))
            {
                model.modified = modified;
            }
        }
        else if ((mode & Mode.FillDate) != 0)
        {
            model.modified ??= modified;
        }
    }

    private void SetupDate<T>(Mode mode, T model, DateTime created, DateTime modified) where T : class, IDateHolder
    {
        SetupModified(mode, model, modified);
        if ((mode & Mode.UpdateDate) != 0)
        {
            // Created is overwritten even when PreserveModified keeps the existing modified value.
            model.created = created;
        }
        else if ((mode & Mode.FillDate) != 0)
        {
            model.created ??= created;
        }
    }

    private void SetupMetadata(Mode mode, IMetadataHolder mdh, DateTime modified)
    {
        // Markers in both metadata sets always get FillID, so markers nested in existing entities
        // still receive IDs.
        mdh.Original?.markers?.ForEach(
            x => SetupMarker(Mode.FillID | mode, x, modified)
        );
        mdh.Alternative?.markers?.ForEach(
            x => SetupMarker(Mode.FillID | mode, x, modified)
        );
        ValidateMetadata(mdh);
    }



    private void SetupRelation(Mode mode, Relation relation, DateTime modified)
    {
        SetupModified(mode, relation, modified);
    }

    private void SetupAssetT<T>(Mode mode, T model, DateTime modified) where T : class, IAssetDocument
    {
        // Dates are set before SetupAsset runs, so under UpdateDate or FillDate asset.modified is
        // non-null by the time PreserveModified reads it.
        SetupDate(mode, model, modified, modified);
        if (model is Asset asset)
        {
            SetupAsset(mode, asset, modified);
        }
    }

    private void SetupAsset(Mode mode, Asset asset, DateTime modified)
    {
        // Created keeps the call time, while modified may be swapped for the asset's stored value.
        // Children then get the call time as created but the asset's preserved modified time. For
        // example, a call at 12:00 with a stored 10:00 gives associations created 12:00 and
        // modified 10:00.
        DateTime created = modified;
        if (mode.HasFlag(Mode.PreserveModified))
        {
            modified = asset.modified!.Value;
        }
        if ((mode & Mode.FillID) != 0)
        {
            if (string.IsNullOrEmpty(asset.id))
            {
                asset.id = idSvc.CreateNewAssetID();
            }
        }
        // Associations, clips and attachments get FillID added, while relations only have their
        // modified date handled.
        asset.associations?.ForEach(
            x => SetupAssociation(Mode.FillID | mode, x, asset, created, modified)
        );
        asset.clips?.ForEach(
            x => SetupClip(Mode.FillID | mode, x, modified)
        );
        asset.relations?.ForEach(
            x => SetupRelation(mode, x, modified)
        );
        SetupMetadata(mode, asset, modified);
        SetupAttachments(Mode.FillID | mode, asset, modified);
        // The asset is validated only after its children, so a child's invalid ID throws first.
        ValidateAsset(asset);
    }

    private void SetupAssociation(Mode mode, Association association, Asset? asset, DateTime created, DateTime modified)
    {
        SetupDate(mode, association, created, modified);
        if ((mode & Mode.FillID) != 0)
        {
            if (string.IsNullOrEmpty(association.id))
            {
                association.id = idSvc.CreateNewAssociationID();
            }
        }
        SetupMetadata(mode, association, modified);
        SetupAttachments(Mode.FillID | mode, association, modified);
        ValidateAssociation(association);
        // A media type is guessed only for a Ready Original association of a Media asset that has
        // none. Project associations pass a null asset, so no guess is made for them.
        if (asset != null)
        {
            if (asset.assetType == AssetType.Media)
            {
                if (association.type == AssociationType.Original)
                {
                    if (association.state == AssociationState.Ready)
                    {
                        if (association.mediaType == null)
                        {
                            association.mediaType = association.GuessMediaType();
                        }
                    }
                }
            }
        }
    }

    private void SetupClip(Mode mode, Clip clip, DateTime modified)
    {
        SetupModified(mode, clip, modified);
        if ((mode & Mode.FillID) != 0)
        {
            if (string.IsNullOrEmpty(clip.id))
            {
                clip.id = idSvc.CreateNewClipID();
            }
        }
        SetupMetadata(mode, clip, modified);
        SetupAttachments(Mode.FillID | mode, clip, modified);
        ValidateClip(clip);
    }

    private void SetupMarker(Mode mode, Marker marker, DateTime modified)
    {
        SetupModified(mode, marker, modified);
        if ((mode & Mode.FillID) != 0)
        {
            if (string.IsNullOrEmpty(marker.id))
            {
                marker.id = idSvc.CreateNewMarkerID();
            }
        }
        SetupAttachments(Mode.FillID | mode, marker, modified);
        ValidateMarker(marker);
    }

    private void SetupAttachments(Mode mode, IAttachmentHolder atth, DateTime modified)
    {
        foreach (var attachment in atth.SafeAttachments())
        {
            SetupAttachment(mode, attachment, modified);
        }
    }

    private void SetupAttachment(Mode mode, Attachment attachment, DateTime modified)
    {
        // Attachments carry only a modified date, with no created date.
        SetupModified(mode, attachment, modified);
        if ((mode & Mode.FillID) != 0)
        {
            if (string.IsNullOrEmpty(attachment.id))
            {
                attachment.id = idSvc.CreateNewAttachmentID();
            }
        }
        ValidateAttachment(mode, attachment);
    }

    private void SetupProject(Mode mode, Project project, DateTime modified)
    {
        // The project's own dates use the call time before PreserveModified swaps modified to the
        // stored value for the children.
        SetupDate(mode, project, modified, modified);
        var created = modified;
        if (mode.HasFlag(Mode.PreserveModified))
        {
            modified = project.modified!.Value;
        }
        // Null lists become empty lists, so a prepared project always has these four collections
        // set.
        project.associations ??= new();
        project.tlsequences ??= new();
        project.bins ??= new();
        project.smartBins ??= new();
        foreach (var asso in project.SafeAssociations())
        {
            // Associations get FillID added. The clips below receive the mode unchanged, so clip
            // IDs are generated only if the mode already has FillID, and ValidateClip rejects an
            // empty clip ID.
            SetupAssociation(Mode.FillID | mode, asso, null, created, modified);
        }
        foreach (var tlseq in project.SafeTLSequences())
        {
            tlseq.associations?.ForEach(
                assoc => SetupAssociation(Mode.FillID | mode, assoc, null, created, modified)
            );
            tlseq.clips?.ForEach(
                clip => SetupClip(mode, clip, modified)
            );
            SetupDate(mode, tlseq, created, modified);
            SetupMetadata(mode, tlseq, modified);
        }
        foreach (var bin in project.SafeBins())
        {
            bin.clips?.ForEach(
                clip => SetupClip(mode, clip, modified)
            );
            SetupDate(mode, bin, created, modified);
            SetupMetadata(mode, bin, modified);
        }
        foreach (var smartBin in project.SafeSmartBins())
        {
            SetupDate(mode, smartBin, created, modified);
            SetupMetadata(mode, smartBin, modified);
        }
        SetupMetadata(mode, project, modified);
        // Validation comes last, after every child has been filled.
        ValidateProject(project);
    }
}
