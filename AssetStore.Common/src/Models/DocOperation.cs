/*
 * Defines one entry of a bulk request: the operation type plus the id, revision, patch or document
 * that the operation needs. Per-type subclasses add fields that target a document through another
 * document, such as an owning asset or association. Bulk requests hold lists of these subclasses
 * and cast them back to DocOperation<T> for processing.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Which fields matter depends on ope. In the examples, Get and Delete set id, Create and
    /// Update set doc, and Patch sets id and patch.
    /// </summary>
    public class DocOperation<T> : DocOperation
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public string? rev { get; set; }
        public JsonElement? patch { get; set; }
        public T? doc { get; set; }
        /// <summary>
        /// Hidden from both JSON and the Swagger schema, so callers can never send it; it exists
        /// only in process.
        /// </summary>
        [SwaggerIgnore]
        [JsonIgnore]
        public List<T>? docs { get; set; }
    }
    public class AssetDocOperation : DocOperation<Asset>
    {
        public string? assetId { get; set; }
        public string? associationUri { get; set; }
        public AssociationType? associationType { get; set; }
        public string? fileId { get; set; }
        public string? diskId { get; set; }
        public bool? useEdl { get; set; }
        // 下記３つはAssetモデル型では配列プロパティとして定義しているが、ドキュメントIDを指定したりする固有の定義として動作するため、バルク型としてはAssetBulkPatch中に含め定義する
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
        /// <summary>
        /// Nullable, so a request that omits the flag leaves it null rather than false.
        /// </summary>
        public bool? mergeWithParent { get; set; }
        public List<ArrayPatch<Relation>>? relationPatches { get; set; }
    }
    public class AssociationDocOperation : DocOperation<Association>
    {
        public string? assetId { get; set; }
        public string? associationUri { get; set; }
        public AssociationType? associationType { get; set; }
        public string? fileId { get; set; }
        public string? diskId { get; set; }
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
    }
    public class ClipDocOperation : DocOperation<Clip>
    {
        public string? assetId { get; set; }
        public string? clipSourceId { get; set; }
        // この２つはClipモデル型では配列プロパティとして定義しているが、ドキュメントIDを指定したりする固有の定義として動作するため、バルク型としてはClipBulkPatch中に含め定義する
        public List<ArrayPatch<MetadataProperty>>? metadataPropertyPatches { get; set; }
        public bool? mergeWithParent { get; set; }
    }
    public class MarkerDocOperation : DocOperation<Marker>
    {
        public string? assetId { get; set; }
        public string? associationId { get; set; }
        public string? clipId { get; set; }
        public MarkerType? markerType { get; set; }
        // この１つはMarkerモデル型では配列プロパティとして定義しているが、ドキュメントIDを指定したりする固有の定義として動作するため、バルク型としてはMarkerBulkPatch中に含め定義する
        public bool? mergeWithParent { get; set; }
    }
}
