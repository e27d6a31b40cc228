namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Holds the id, rev and modified of one element, used to find out whether it has changed.
    /// </summary>
    public class CheckProjectUpdateElement
    {
        /// <summary>
        /// 관련 IProjectElement 의 id
        /// </summary>
        public string? id { get; set; }
        /// <summary>
        /// 관련 IProjectElement 의 rev
        /// </summary>
        public string? rev { get; set; }
        /// <summary>
        /// 관련 IProjectElement 의 modified
        /// </summary>
        public DateTime? modified { get; set; }
    }

    /// <summary>
    /// The project's own state, plus the state of each of its child element lists.
    /// </summary>
    public class CheckProjectUpdate : CheckProjectUpdateElement
    {
        public List<CheckProjectUpdateElement>? tlsequences { get; set; }
        public List<CheckProjectUpdateElement>? bins { get; set; }
        public List<CheckProjectUpdateElement>? smartBins { get; set; }
    }

    /// <summary>
    /// <para>
    /// 프로젝트 변경 점검
    /// </para>
    /// </summary>
    public class CheckProjectUpdateRequest : CheckProjectUpdate
    {
    }

    /// <summary>
    /// This has the same shape as the request and reports the current state of each element.
    /// </summary>
    public class CheckProjectUpdateResult : CheckProjectUpdate
    {

    }
}
