/*
 * A contract for models that carry a nullable modified time.
 */
using System;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface IModifiedHolder
    {
        DateTime? modified { get; set; }
    }
}
