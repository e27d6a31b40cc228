/*
 * Three categories of stored-data events: insert, delete and update.
 */
using Microsoft.AspNetCore.Http;
using System.Text.Json.Serialization;

#nullable enable

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum EventCategory
    {
        Insert, Delete, Update
    }
}
