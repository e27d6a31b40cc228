/*
 * Names the two document kinds of the asset store: assets and metadata schemas.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum AssetStoreDocType
    {
        Asset, MetadataSchema
    }
}
