using System.Collections.Generic;
using System.Threading.Tasks;

namespace ConfigStore
{
    /// <summary>
    /// Represents an operation type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum DocOperationType
    {

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Get")]
        Get = 0,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Create")]
        Create = 1,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Update")]
        Update = 2,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Patch")]
        Patch = 3,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Delete")]
        Delete = 4,

        [System.Runtime.Serialization.EnumMemberAttribute(Value = "Find")]
        Find = 5,

    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IClient
    {
        System.Threading.Tasks.Task<ConfigurationResource> CreateConfigurationAsync(ConfigurationRequest body);

        System.Threading.Tasks.Task<ConfigurationResource> CreateConfigurationAsync(ConfigurationRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets configurations.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ConfigurationResource>> GetConfigurationsAsync(ConfigurationType? configurationType, string classId, string environment);

        /// <summary>
        /// Gets configurations.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ConfigurationResource>> GetConfigurationsAsync(ConfigurationType? configurationType, string classId, string environment, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ConfigurationResource> GetConfigurationAsync(string id);

        System.Threading.Tasks.Task<ConfigurationResource> GetConfigurationAsync(string id, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ConfigurationResource> UpdateConfigurationAsync(string id, ConfigurationResource body);

        System.Threading.Tasks.Task<ConfigurationResource> UpdateConfigurationAsync(string id, ConfigurationResource body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeleteConfigurationAsync(string id);

        System.Threading.Tasks.Task DeleteConfigurationAsync(string id, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Processes a bulk operation
        /// </summary>
        System.Threading.Tasks.Task<ConfigurationBulkResponse> ConfigurationBulkOperationAsync(ConfigurationBulkRequest body);

        /// <summary>
        /// Processes a bulk operation
        /// </summary>
        System.Threading.Tasks.Task<ConfigurationBulkResponse> ConfigurationBulkOperationAsync(ConfigurationBulkRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Patches specific keys within an item.
        /// </summary>
        System.Threading.Tasks.Task<KeyArrayPatchResult> PatchKeysAsync(string id, KeyArrayPatchRequest body);

        /// <summary>
        /// Patches specific keys within an item.
        /// </summary>
        System.Threading.Tasks.Task<KeyArrayPatchResult> PatchKeysAsync(string id, KeyArrayPatchRequest body, System.Threading.CancellationToken cancellationToken);


    }

}
