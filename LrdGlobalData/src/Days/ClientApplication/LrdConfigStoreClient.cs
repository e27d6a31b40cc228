/*
 * Reads and writes one settings string per target ("myncx" or "render") in a config store reached
 * over HTTP on localhost. The constructor builds the client. GetConfigDocument fetches the first
 * matching document and caches its id and resource in static dictionaries. SetConfigDocuments uses
 * that cache to update the document, or creates one first when no id is cached. Exceptions are
 * swallowed throughout, so failures show up only as an empty result or a skipped write.
 */
namespace Days.ClientApplication
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Security;
    using System.Runtime.Serialization.Json;
    using System.Threading.Tasks;
    using EdiusHubCli.ConfigStore;
    using Newtonsoft.Json;
    using EHServiceUtility;

    public class LrdConfigStoreClient
    {
        /// <summary>
        /// Stays null if the constructor's try block throws. Later calls then fail inside their own
        /// catch blocks.
        /// </summary>
        public IClient ConfigStoreClient;

        /// <summary>
        /// The three instance maps share the same two targets. Any other target throws
        /// KeyNotFoundException, which the methods catch.
        /// </summary>
        private readonly Dictionary<string, string> configClassName = new Dictionary<string, string>
        {
            ["myncx"] = "com.ixmezo.eh.ui.LansadexX",
            ["render"] = "com.ixmezo.eh.renderEngine.destination.configs",
        };

        private readonly Dictionary<string, string> ConfigEnvId = new Dictionary<string, string>
        {
            ["myncx"] = "LansadexX",
            ["render"] = "default",
        };

        private readonly Dictionary<string, ConfigurationType> ConfigurationTypes = new Dictionary<string, ConfigurationType>
        {
            ["myncx"] = ConfigurationType.User,
            ["render"] = ConfigurationType.System,
        };

        /// <summary>
        /// Static, so cached ids and documents are shared by every instance of this class.
        /// </summary>
        private static Dictionary<string, string> ConfigDocId = new Dictionary<string, string> { ["myncx"] = string.Empty, ["render"] = string.Empty };

        private static Dictionary<string, ConfigurationResource> config = new Dictionary<string, ConfigurationResource> { ["myncx"] = null, ["render"] = null };

        public LrdConfigStoreClient()
        {
            try
            {
                // The handler gets the Identity service base URL. It accepts a server certificate
                // only when there are no policy errors.
                var client = new HttpClient(new AuthorizationDelegatingHandler(new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, cetChain, policyErrors) =>
                    {
                        return policyErrors == SslPolicyErrors.None;
                    }
                }, EHServiceUtil.GetBaseUrl(serviceEnum.Identity, true), null, false));

                this.ConfigStoreClient = new Client(client);
                // The port comes from the Config service setting, and requests go to localhost on
                // that port.
                var port = EHServiceUtil.GetServicePortSetting(serviceEnum.Config, false);
                (this.ConfigStoreClient as Client).BaseUrl = $"http://localhost:{port}/edius-hub/config/v1/";
            }
            catch
            {
            }
        }

        public async Task<string> GetConfigDocument(string target = "myncx")
        {
            try
            {
                // Get the initial list of configurations
                ICollection<ConfigurationResource> configs = await ConfigStoreClient.GetConfigurationsAsync(ConfigurationTypes[target], configClassName[target], ConfigEnvId[target]);

                // Verify that there is a config document
                if (configs.Count() == 0)
                {
                    return string.Empty;
                }

                config[target] = configs?.First();
                ConfigDocId[target] = config[target]?.Id;

                // Get the settings string
                foreach (ConfigurationKey key in config[target].Keys)
                {
                    // Matches on the target name, not on the key that SetConfigDocuments was
                    // given. With the defaults, both are "myncx".
                    if (key.Key == target)
                    {
                        return key.Value as string;
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public async Task SetConfigDocuments(string value, string key = "myncx", string target = "myncx")
        {
            try
            {
                // Relies on an id cached by an earlier Get or Set call. With none, a document is
                // created holding the placeholder value "new".
                if (string.IsNullOrEmpty(ConfigDocId[target]))
                {
                    // Create new empty config document
                    ConfigurationRequest req = new ConfigurationRequest
                    {
                        ClassId = configClassName[target],
                        Environment = ConfigEnvId[target],
                        ConfigurationType = ConfigurationTypes[target],
                        Keys = new ConfigurationKey[] { new ConfigurationKey { Key = key, Value = "new" } },
                    };

                    config[target] = await ConfigStoreClient.CreateConfigurationAsync(req).ConfigureAwait(false);
                    ConfigDocId[target] = config[target]?.Id;
                }

                // Skips the update when creation returned no id.
                if (!string.IsNullOrEmpty(ConfigDocId[target]))
                {
                    // Set the settings key value to the new settings string
                    config[target].Keys = new ConfigurationKey[] { new ConfigurationKey { Key = key, Value = value } };

                    // Update the settings doc with the new setting string
                    config[target].Rev = string.Empty;
                    await ConfigStoreClient.UpdateConfigurationAsync(ConfigDocId[target], config[target]);
                }
            }
            catch
            {
            }
        }
    }
}
