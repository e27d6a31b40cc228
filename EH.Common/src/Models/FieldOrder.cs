/*
 * Three field orders, with Progressive first so that it is the default value.
 */
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum FieldOrder
    {
        Progressive,
        Upper,
        Lower,
    };
}
