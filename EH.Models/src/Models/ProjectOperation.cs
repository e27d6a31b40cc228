namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// <para>
    /// 클립 이동 작업
    /// </para>
    /// <para>
    /// 클립 이동
    /// </para>
    /// </summary>
    public class MoveClipOperation
    {
        /// <summary>
        /// 이동할 클립 ID 목록
        /// </summary>
        public List<string>? clipIds { get; set; }

        /// <summary>
        /// 이동할 Bin ID
        /// </summary>
        public string? destinationBinId { get; set; }
    }

    /// <summary>
    /// <para>
    /// 클립 이동
    /// </para>
    /// </summary>
    [SwaggerSchemaFilter(typeof(MoveClipRequestFilter))]
    public class MoveClipRequest
    {
        /// <summary>
        /// <para>현재 프로젝트 리비전</para>
        /// <para>응답 시 변경됨</para>
        /// </summary>
        public string? rev { get; set; }

        /// <summary>
        /// This holds the clip moves to apply with this request.
        /// </summary>
        public List<MoveClipOperation>? operations { get; set; }
    }
}
