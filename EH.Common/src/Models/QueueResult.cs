namespace CYLAREX.EDIUS.Hub.Models;

/// <summary>
/// One page of a sequence feed, with the token for the next fetch.
/// </summary>
public class QueueResult<T>
{
    /// <summary>
    /// `/since/(nextSince)` 経由で取得したアイテム。
    /// つまり、前回のシーケンス番号の末尾のアイテムの次から収めらされている。
    /// 初回取得時には対象ジョブ作成以後のすべてが含まれている。
    /// </summary>
    public List<T>? results { get; set; }
    /// <summary>
    /// アクティブ以降とで異なったシーケンス状態にある場合において、
    /// 次のフェッチで取得できる最後のアイテムのシーケンス番号。
    /// `api/v1/{context}/ + "since/" + nextSince` で叩く。
    /// 呼び出し側はこの値をもとに次のフェッチを行い、次々処理を継続する。
    /// </summary>
    public string? nextSince { get; set; }
}
