/*
 * Defines the bulk request operations and per-operation results for assets, associations, clips
 * and markers. An operation names its kind in ope and carries an id, revision, JSON patch or full
 * document; typed subclasses add creation and metadata-update inputs. A result echoes the
 * operation and returns its document or documents, while its repository results and alias list
 * stay out of JSON and Swagger.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.AssetStore
{
    public class DocOperation<T> : DocOperation where T : IIDHolder
    {
        // Update操作的话doc要全量，op是patch的话doc不用指定了。
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public string? rev { get; set; }
        /// <summary>
        /// Held as a raw JsonElement, so the patch is not bound to T during deserialization.
        /// </summary>
        public JsonElement? patch { get; set; }
        public T? doc { get; set; }

        // 原有的Schema带着三种批处理变参数的全部属性，没有实际用处。
        // 为了让API=Bulk Operation向Object=Bulk Operation兼容，把下面的属性全部去掉。
        [System.Text.Json.Serialization.JsonIgnore]
        [Swashbuckle.AspNetCore.Annotations.SwaggerIgnore]
        public List<T>? docs { get; set; } = null;
    }

    /// <summary>
    /// Beyond the generic fields, an asset operation carries the inputs for a create (asset,
    /// association, file and disk identifiers, useEdl) and the element-wise array patches for
    /// metadata properties and relations used by a metadata update.
    /// </summary>
    public class AssetDocOperation : DocOperation<Asset>
    {
        // for Asset Document Step1: Create
        public string? assetId { get; set; }
        public string? associationUri { get; set; }
        public AssociationType? associationType { get; set; }
        public string? fileId { get; set; }
        public string? diskId { get; set; }
        public bool? useEdl { get; set; }

        // for Asset Document Step2: Update Metadata
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
        public bool? mergeWithParent { get; set; }
        public List<ArrayPatch<Relation>>? relationPatches { get; set; }
    }

    public class AssociationDocOperation : DocOperation<Association>
    {
        // for Association Document Step1: Create
        public string? assetId { get; set; }
        public string? associationUri { get; set; }
        public AssociationType? associationType { get; set; }
        public string? fileId { get; set; }
        public string? diskId { get; set; }

        // for Association Document Step2: Update Metadata
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
    }

    public class ClipDocOperation : DocOperation<Clip>
    {
        // for Clip Document Step1: Create
        public string? assetId { get; set; }
        public string? clipSourceId { get; set; }

        // for Clip Document Step2: Update Metadata
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
        public bool? mergeWithParent { get; set; }
    }

    /// <summary>
    /// Markers can be addressed through an asset, an association or a clip id; all three are
    /// optional here.
    /// </summary>
    public class MarkerDocOperation : DocOperation<Marker>
    {
        // for Marker Document Step1: Create
        public string? assetId { get; set; }
        public string? associationId { get; set; }
        public string? clipId { get; set; }
        public MarkerType? markerType { get; set; }

        // for Marker Document Step2: Update Metadata
        public bool? mergeWithParent { get; set; }
    }


    /// <summary>
    /// Result of one operation in a bulk response; doc carries a single document and docs a list,
    /// with docs left null unless filled.
    /// </summary>
    public class DocResult<T> : DocResult, DocOperation where T : IIDHolder
    {
        // <summary>
        // Bulkリクエストのひとつひとつの操作。
        // </summary>
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public List<string>? ids { get; set; }
        public bool? created { get; set; }
        public T? doc { get; set; }      // Read、Create、Update 2~対応する操作ののみ。
        public List<T>? docs { get; set; } = null;
        [System.Text.Json.Serialization.JsonIgnore]
        [Swashbuckle.AspNetCore.Annotations.SwaggerIgnore]
        public List<T>? alias { get; set; } = null;
        /// <summary>
        /// The repository results and alias data are hidden from JSON and Swagger, so they never
        /// appear in the serialized response.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        [Swashbuckle.AspNetCore.Annotations.SwaggerIgnore]
        public IDbOperationResult? repoResult { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        [Swashbuckle.AspNetCore.Annotations.SwaggerIgnore]
        public List<IDbOperationResult>? repoResults { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        [Swashbuckle.AspNetCore.Annotations.SwaggerIgnore]
        public List<IDbOperationResult>? aliasRepoResults { get; set; }
    }
}
