using System.Text.Json;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

/// <summary>
/// Operations a single array patch entry may request.
/// </summary>
public enum ArrayPatchOperation
{
    /// <summary>
    /// 要素を更新する
    /// </summary>
    Upsert,
    /// <summary>
    /// 先頭に要素を挿入する
    /// </summary>
    Insert_head,
    /// <summary>
    /// 末尾に要素を挿入する
    /// </summary>
    Insert_tail,
    /// <summary>
    /// リストを要素でクリアする。
    /// 要素のプロパティが渡された場合でも、それは無視され、単にクリアされる。
    /// </summary>
    Clear,
    /// <summary>
    /// 指定したキーの要素を削除する。
    /// 要素にキー以外のプロパティが渡された場合でも、それは無視される。
    /// </summary>
    Remove,
}

/// <summary>
/// One patch step; for Clear the value is ignored, and for Remove only its key matters.
/// </summary>
public class ArrayPatch<T>
{
    public ArrayPatchOperation ope { get; set; }
    public T? value { get; set; }
}

/// <summary>
/// Revision-checked batch of patches applied to one list.
/// </summary>
public class ArrayPatchRequest<T>
{
    /// <summary>
    /// このパッチを取得した際のリビジョン。
    /// 現在のリビジョンと一致しないと更新は失敗する。
    /// 矛盾する際は 412 エラーコードと共にレスポンスが返される。
    /// </summary>
    public string? rev { get; set; }
    /// <summary>
    /// Patches are listed in the order they are to be applied.
    /// </summary>
    public List<ArrayPatch<T>>? patches { get; set; }
}

public class ArrayPatchResult<T>
{
    /// <summary>
    /// パッチ完了後のリビジョン。
    /// </summary>
    public string? rev { get; set; }
    /// <summary>
    /// パッチによる変更前の要素（変更された項目）。
    /// 削除(remove)された要素はこのリストに含まれない。
    /// </summary>
    public List<T>? results { get; set; }
    /// <summary>
    /// リストの最終更新時刻。
    /// </summary>
    [SwaggerIgnore]
    public DateTime? modified { get; set; }
}
