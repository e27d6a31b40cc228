using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Days.ClientApplication;
using Days.LrdConstant;
using Newtonsoft.Json;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Saves the client's settings, kept in LrdGlobalData, in the user's Lansadex document of the
    /// EDIUS Hub Config Store (LrdConfigStoreClient, target "myncx"): one JSON object whose members
    /// are named after the LrdGlobalConst keys the settings are kept under (the upload accounts are
    /// SnsAlbumPage), plus VersionInfo with the current SerializeVersions number. Json.NET writes
    /// the DataContract classes' DataMember fields only. A key that holds nothing is left out.
    /// </summary>
    public class LrdSerialize
    {
        private static readonly LrdGlobalConst[] SettingKeys =
        {
            LrdGlobalConst.GenericPage, LrdGlobalConst.SnsAlbumPage, LrdGlobalConst.LayoutSetting,
            LrdGlobalConst.ImportPage, LrdGlobalConst.ViewPage, LrdGlobalConst.PlayerSetting,
            LrdGlobalConst.PerformancePage,
        };

        private static readonly LrdConfigStoreClient configStore = new LrdConfigStoreClient();
        private static readonly SemaphoreSlim saving = new SemaphoreSlim(1, 1);

        public LrdConfigStoreClient GetConfigStore()
        {
            return configStore;
        }

        /// <summary>
        /// The settings are taken when this is called; the saves then run one at a time. The
        /// document is read first, which also gives the client the id of the user's document (a
        /// new one is made only when there is none); unless bForce, nothing is written when it
        /// already holds these settings.
        /// </summary>
        public async Task SaveXml(bool bForce = false)
        {
            var gd = LrdGlobalData.GetInstance();
            var settings = new Dictionary<string, object>();
            foreach (var key in SettingKeys)
            {
                object value = gd[key];
                if (value != null) settings[key.ToString()] = value;
            }
            settings[LrdGlobalConst.VersionInfo.ToString()] = new VersionInfo { version = SerializeVersions.VER_CURRENT };
            string json = JsonConvert.SerializeObject(settings);

            await saving.WaitAsync().ConfigureAwait(false);
            try
            {
                string stored = await configStore.GetConfigDocument().ConfigureAwait(false);
                if (bForce || stored != json)
                    await configStore.SetConfigDocuments(json).ConfigureAwait(false);
            }
            finally
            {
                saving.Release();
            }
        }

        /// <summary>
        /// Reads the help index, an XML document at the address the caller gives (a URL or a file
        /// path), and returns the address it lists for a help page or for the migration page of a
        /// language; one the index lacks gives an empty string.
        /// </summary>
        public class DaysHelpXMLReader
        {
            // The index:
            //   <DaysHelp>
            //     <Help name="Standard">https://...</Help>
            //     <Migration language="EN">https://...</Migration>
            //   </DaysHelp>
            public string GetHelpURL(string indexUri, string name)
            {
                return Find(indexUri, "Help", "name", name);
            }

            public string GetMigrationURL(string indexUri, string language)
            {
                return Find(indexUri, "Migration", "language", language);
            }

            private static string Find(string indexUri, string element, string attribute, string value)
            {
                XDocument index = XDocument.Load(indexUri);
                XElement found = index.Root?.Elements(element)
                    .FirstOrDefault(e => string.Equals((string)e.Attribute(attribute), value, StringComparison.OrdinalIgnoreCase));
                return found?.Value.Trim() ?? string.Empty;
            }
        }
    }
}
