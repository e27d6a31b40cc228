/*
 * Generic contracts for deep equality checks and for deep copies of a model.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface IDeepEquatable<T>
    {
        bool DeepEquals(T value);
    }

    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}
