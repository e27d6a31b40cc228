/*
 * Adds a nullable created time to the modified time from IModifiedHolder.
 */
using System;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface IDateHolder : IModifiedHolder
    {
        DateTime? created { get; set; }
    }
}
