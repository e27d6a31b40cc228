/*
 * Defines the contract for storing configurations and the keys nested under them, where every
 * operation takes a user string. It covers create, read, update, patch, delete and bulk requests
 * at both levels. Reads return values directly, while writes return tasks.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Storage;

namespace CYLAREX.EDIUS.Hub;

public interface IConfigService
{
    Task<ConfigurationResource> CreateConfiguration(string user, ConfigurationResource model);
    ConfigurationResource GetConfiguration(string user, string id);
    /// <summary>
    /// configurationType is nullable while the other filters are plain strings.
    /// </summary>
    IEnumerable<ConfigurationResource> GetConfigurations(string user, ConfigurationType? configurationType, string classId, string workspace);
    Task<ConfigurationResource> UpdateConfiguration(string user, string id, ConfigurationResource model);
    /// <summary>
    /// The revision string travels with a raw JsonElement patch, so parsing the patch is left to
    /// the implementation.
    /// </summary>
    Task<ConfigurationResource> PatchConfiguration(string user, string id, string rev, JsonElement patch);
    Task DeleteConfiguration(string user, string id);
    Task<ConfigurationBulkResponse> ConfigurationBulkOperation(string user, ConfigurationBulkRequest bulkReq);

    Task<ConfigurationKey> CreateKey(string user, string id, ConfigurationKey model);
    Task<KeyArrayPatchResult> PatchKeys(string user, string id, KeyArrayPatchRequest patch);
    ConfigurationKey GetKey(string user, string id, string key);
    /// <summary>
    /// The tuple returns the stored key along with a WasInsert flag, so callers can tell whether
    /// the key was created rather than replaced.
    /// </summary>
    Task<(ConfigurationKey updatedModel, bool WasInsert)> UpdateKey(string user, string id, string key, ConfigurationKey model);
    Task DeleteKey(string user, string id, string key);
    Task<KeyBulkResponse> KeyBulkOperation(string user, string id, KeyBulkRequest bulkReq);
}
