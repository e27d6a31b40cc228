/*
 * Contracts for models that carry a string id and, in the derived form, a rev.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface IIDHolder
    {
        string id { get; set; }
    }

    public interface IIDRevHolder : IIDHolder
    {
        string rev { get; set; }
    }
}
