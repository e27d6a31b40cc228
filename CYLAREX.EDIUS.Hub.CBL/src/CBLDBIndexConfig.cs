/*
 * Settings for one index: its name, full-text flag and indexed keys.
 */
namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLDBIndexConfig
{
    public string name { get; set; } = string.Empty;
    public bool fullText { get; set; }
    public string[]? keys { get; set; }
}
