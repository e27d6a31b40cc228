using Swashbuckle.AspNetCore.Annotations;


namespace CYLAREX.EDIUS.Hub.Models
{
    // データの作成/更新/削除を一括で処理するためのAPIのサンプルスキーマ用

    /// <summary>
    /// リポジトリに格納されたデータを一括で作成/更新/削除した結果を表します。
    /// </summary>
    [SwaggerSchemaFilter(typeof(AssetBulkResponseSchemaFilter))]
    public class AssetBulkResponse
        : BulkResponse<Asset>
    {
    }
}
