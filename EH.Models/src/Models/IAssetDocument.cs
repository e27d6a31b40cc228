/*
 * Shared shape of asset documents: identity, revision and dates from the base interfaces, plus
 * relations, alias links and an optional owner.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Text.Json.Serialization;

#nullable enable

namespace CYLAREX.EDIUS.Hub.Models
{
    public interface IAssetDocument : IDocument, IIDRevHolder, IDateHolder
    {
        List<Relation> relations { get; set; }
        string? aliasOf { get; set; }
        List<string>? aliasIds { get; set; }
        string? owner { get; set; }
    }
}
