/*
 * Declares DocType and Incalculable, whose defaults are SyncInfo and Infinite.
 */
namespace CYLAREX.EDIUS.Hub.Models
{
    public enum DocType
    {
        SyncInfo,
        SyncConfig,
    }

    public enum Incalculable
    {
        Infinite,
        MinusInfinite,
        Invalid,
    }
}
