/*
 * Contract for the per-user configuration store. Every operation takes the user first.
 * Configurations are addressed by id, and keys by id plus key name. Single reads and listing are
 * synchronous, while every write returns a task. Startup registers ConfigService as the scoped
 * implementation.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.ConfigStore;

public interface IConfigService
{
    Task<ConfigurationResource> CreateConfiguration(string user, ConfigurationResource model);

    ConfigurationResource GetConfiguration(string user, string id);

    /// <summary>
    /// Type, class id and workspace are nullable filters.
    /// </summary>
    IEnumerable<ConfigurationResource> GetConfigurations(string user, ConfigurationType? configurationType, string? classId, string? workspace);

    Task<ConfigurationResource> UpdateConfiguration(string user, string id, ConfigurationResource model);

    /// <summary>
    /// Unlike UpdateConfiguration, a patch carries a rev alongside the JSON patch body.
    /// </summary>
    Task<ConfigurationResource> PatchConfiguration(string user, string id, string rev, JsonElement patch);

    Task DeleteConfiguration(string user, string id);

    Task<ConfigurationBulkResponse> ConfigurationBulkOperation(string user, ConfigurationBulkRequest bulkReq);

    Task<ConfigurationKey> CreateKey(string user, string id, ConfigurationKey model);

    Task<KeyArrayPatchResult> PatchKeys(string user, string id, KeyArrayPatchRequest patch);

    ConfigurationKey GetKey(string user, string id, string key);

    Task<(ConfigurationKey, bool)> UpdateKey(string user, string id, string key, ConfigurationKey model);

    Task DeleteKey(string user, string id, string key);

    Task<KeyBulkResponse> KeyBulkOperation(string user, string id, KeyBulkRequest bulkReq);
}
