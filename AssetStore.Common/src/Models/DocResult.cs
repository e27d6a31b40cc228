/*
 * Holds the outcome of one bulk operation, and is itself a DocOperation. The JSON shows the
 * operation, the ids and documents, and the created flag. The alias lists and the repository
 * results are marked to be ignored, so they stay out of both JSON and Swagger.
 */
using CYLAREX.EDIUS.Hub.Repository;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class DocResult<T> : DocResult, DocOperation
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; }
        public List<string>? ids { get; set; }
        /// <summary>
        /// BuildDocResult passes this through unchanged, so it stays null unless the caller
        /// supplies a value.
        /// </summary>
        public bool? created { get; set; }
        public T? doc { get; set; }
        public List<T>? docs { get; set; }
        [SwaggerIgnore]
        [JsonIgnore]
        public List<T>? alias { get; set; }
        // 以下３つはデータベース内部の処理で利用するデータ構造
        [SwaggerIgnore]
        [JsonIgnore]
        public IDbOperationResult? repoResult { get; set; }
        [SwaggerIgnore]
        [JsonIgnore]
        public List<IDbOperationResult>? repoResults { get; set; }
        [SwaggerIgnore]
        [JsonIgnore]
        public List<IDbOperationResult>? aliasRepoResults { get; set; }
    }
}
