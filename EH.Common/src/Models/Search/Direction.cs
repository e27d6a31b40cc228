/*
 * Sort directions for search, with Asc as the default value.
 */
namespace CYLAREX.EDIUS.Hub.Models.Search
{
    public enum Direction
    {
        Asc,
        Desc
    }
}
