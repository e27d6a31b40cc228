/*
 * Contracts for checking metadata against schemas, resolving metadata names, and filling in asset
 * models before they are stored. The validator and the name resolver each receive their schema
 * list through SetSchema; validation takes the new properties or document together with the
 * current one, which may be null, plus a base-layer flag that defaults to true. The model service
 * pairs a new and an existing setup method for each kind of asset-store item, each given the
 * timestamp to apply.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;

#nullable enable

namespace CYLAREX.EDIUS.Hub
{
    public interface IMetadataValidator
    {
        void SetSchema(IList<MetadataSchema> schemas);
        MetadataSchema? GetSchema(string key);
        void Validate(IList<MetadataProperty> properties, IList<MetadataProperty>? current, bool baseLayer = true);
        void ValidateMetadata(Metadata metadata, Metadata? current, bool baseLayer = true);
        void ValidateAssetDocument<T>(T model, T? formerModel) where T: IAssetDocument;
    }

    public interface IMetadataNameResolver
    {
        void SetSchema(IList<MetadataSchema> schemas);
        void GetNames(IEnumerable<MetadataProperty> properties);
        void GetNames(IMetadataHolder mdh);
        void GetNames(IEnumerable<IMetadataHolder> mdhs);
    }

    public interface IAssetModelService
    {
        /// <summary>
        /// Only new assets and new projects take AssetModelSetupFlags, such as PreserveModified.
        /// </summary>
        void SetupNewAsset<T>(T model, DateTime created, AssetModelSetupFlags flags) where T: class, IAssetDocument;
        void SetupExistingAsset<T>(T model, DateTime modified) where T : class, IAssetDocument;
        void SetupNewAssociation(Association model, Asset asset, DateTime created);
        void SetupExistingAssociation(Association model, Asset asset, DateTime modified);
        void SetupNewClip(Clip model, Asset asset, DateTime created);
        void SetupExistingClip(Clip model, Asset asset, DateTime modified);
        void SetupNewMarker(Marker model, DateTime created);
        void SetupExistingMarker(Marker model, DateTime modified);
        void SetupNewAttachment(Attachment model, DateTime created);
        void SetupExistingAttachment(Attachment model, DateTime modified);
        void SetupNewProject(Project model, DateTime created, AssetModelSetupFlags flags);
        void SetupExistingProject(Project model, DateTime modified);
    }

}
