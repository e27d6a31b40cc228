using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub.Repository
{
    /// <summary>
    /// IAssetRepository のインターフェース定義のためのクラス
    /// </summary>
    public class InitializeParams
    {
        /// <summary>
        /// リポジトリに格納するスキーマ情報
        /// </summary>
        public List<MetadataSchema> Schemas { get; set; }
        /// <summary>
        /// キャンセルトークン
        /// </summary>
        public CancellationToken CancelToken { get; set; }
        /// <summary>
        /// 進捗表示用のアクション
        /// </summary>
        public Action<string, int, int> OnProgress { get; set; }
    }
    /// <summary>
    /// 内部的なリポジトリの定数
    /// </summary>
    public static class AssetRepositoryDefs
    {
        /// <summary>
        /// システムドキュメントの接頭辞
        /// </summary>
        /// <remarks>
        /// 画面上に表示されたくないドキュメントの開始文字列を指定しています。
        /// 
        /// このプレフィックスが付いているドキュメントIDを持つドキュメントは、
        /// - メタデータのフィルタリング対象
        /// - クエリの結果から除外対象
        /// となります。
        /// </remarks>
        public static string SystemDocIdPrefix => "system:";
        /// <summary>
        /// 同期情報ドキュメントの接頭辞
        /// </summary>
        public static string SyncDocIdPrefix => SystemDocIdPrefix + "sync:";
        /// <summary>
        /// データべース情報が格納されているドキュメントの接頭辞
        /// </summary>
        public static string MetadataSchemaDocId => $"{SystemDocIdPrefix}metadata:schema";

        /// <summary>
        ///  クエリ実行時のデフォルト制限数
        /// </summary>
        public static int DefaultQueryLimit => 100;
        /// <summary>
        /// 自アプリとの同期対象外ドキュメントをフィルタリングします。
        /// </summary>
        /// <param name="docId"></param>
        /// <returns>対象:true、対象外:false  </returns>
        public static bool SyncFilter(string docId)
        {
            // The metadata schema document is the one system document kept for sync; every other
            // ID starting with "system:" is excluded, including sync-state IDs under
            // "system:sync:". A null docId throws here, so callers must pass an ID.
            return !docId.StartsWith(SystemDocIdPrefix) || docId == MetadataSchemaDocId;
        }
    }
}
