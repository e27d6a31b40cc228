/*
 * Describes one searchable field: its name, key and type, which search features it supports, and
 * the choices, decimal places and comparison operators allowed for it.
 */
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.Models;

public class SearchDataSchema
{
    public string? name { get; set; }
    public string? key { get; set; }
    public SearchDataType? type { get; set; }
    /// <summary>
    /// SwaggerIgnore only hides this property from the generated schema; it is still serialized.
    /// </summary>
    [SwaggerIgnore]
    public bool? isFullText { get; set; }
    /// <summary>
    /// 当該フィールドを抽出することで代替できるタグのような意味をもつ。
    /// </summary>
    public bool? isTag { get; set; }
    public bool? isSortable { get; set; }
    public bool? isExactMatchSelectable { get; set; }
    public bool? defaultExactMatch { get; set; }

    /// <summary>
    /// `choice` での入力に入力を制限したい場合のリスト。
    /// </summary>
    public List<string>? choices { get; set; }
    /// <summary>
    /// 数値が表示上で丸められて解釈される場合、その小数点以下の桁数。
    /// アプリケーションはこの情報を考慮した表示を行うことができる。
    /// </summary>
    public List<int?>? decimalPlaces { get; set; }
    /// <summary>
    /// 検索時の比較演算子
    /// </summary>
    public List<Operator>? operators { get; set; }

    /// <summary>
    /// These three properties also carry JsonIgnore, so they are neither documented nor serialized
    /// and exist only in memory.
    /// </summary>
    [SwaggerIgnore, JsonIgnore]
    public bool? isArray { get; set; }
    [SwaggerIgnore, JsonIgnore]
    public bool? isUri { get; set; }
    [SwaggerIgnore, JsonIgnore]
    public string? keyPrefix { get; set; }
}
