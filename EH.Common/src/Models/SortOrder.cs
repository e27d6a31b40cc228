/*
 * Lower-case sort orders, with ascending as the default value.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum SortOrder
    {
        ascending,
        descending
    };
}
