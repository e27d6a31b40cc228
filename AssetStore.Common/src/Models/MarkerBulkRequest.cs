using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models
{
    // データの作成/更新/削除を一括で処理するためのAPIのサンプルスキーマ用

    /// <summary>
    /// リポジトリに格納されたデータを一括で作成/更新/削除するためのリクエスト定義です。
    /// </summary>
    /// <remarks>
    /// このリクエストを送信することで、複数のドキュメントに対するデータの作成/更新/削除、状態取得を
    /// 一つのリクエストで操作できます。<br/>
    /// operations にて、実行するドキュメント操作を複数定義し、順次処理を実行します。<br/>
    /// 各ドキュメント操作ごとに、op にて処理操作種別を指定します。<br/>
    /// 更新・パッチ操作時には、全てのドキュメントの最新状態(_rev)を用いて処理を行います。<br/>
    /// <hr/>
    /// 各ドキュメントごとの処理結果は、一括実行の応答 <see cref="MarkerBulkResponse"/> の
    /// results に記述されます。<br/>
    /// もし一部のドキュメント処理に対してエラーが発生した場合、当該ドキュメントの処理結果は操作失敗と
    /// なりますが、残りのドキュメント処理は継続して実行され、次のドキュメント操作が続いて行われます。
    /// </remarks>
    [SwaggerSchemaFilter(typeof(MarkerBulkRequestSchemaFilter))]
    public class MarkerBulkRequest
        : BulkRequest<Marker>
    {
        /// <summary>
        /// Each element is cast to the base operation type; a null operations list throws when the
        /// sequence is enumerated, and an empty list yields no operations.
        /// </summary>
        public IEnumerable<DocOperation<Marker>> GetDocOperations() 
            => operations.Cast<DocOperation<Marker>>();
        /// <summary>
        /// 処理定義
        /// </summary>
        /// <remarks> 
        /// 現時点では、create、update、patch、delete、 <br/>
        /// get、merge の操作がサポートされています。
        /// </remarks>
        public List<MarkerDocOperation> operations { get; set; }
    }
}
