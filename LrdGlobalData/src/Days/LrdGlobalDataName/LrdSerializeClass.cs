using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Days.ClientApplication;
using Days.LrdConstant;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Saves the client's settings, kept in LrdGlobalData, in the user's Lansadex document of the
    /// EDIUS Hub Config Store (LrdConfigStoreClient, target "myncx"): one JSON object whose members
    /// are named after the LrdGlobalConst keys the settings are kept under (the upload accounts are
    /// SnsAlbumPage), plus VersionInfo with the current SerializeVersions number. Json.NET writes
    /// and reads the DataContract classes' DataMember fields only. A key that holds nothing is left
    /// out. LoadXml reads the document back at start-up.
    /// </summary>
    public class LrdSerialize
    {
        private static readonly Dictionary<LrdGlobalConst, Type> SettingKeys = new Dictionary<LrdGlobalConst, Type>
        {
            [LrdGlobalConst.GenericPage] = typeof(GenericPageDlg), [LrdGlobalConst.SnsAlbumPage] = typeof(SnsAlbumPageDlg),
            [LrdGlobalConst.LayoutSetting] = typeof(LayoutSetting), [LrdGlobalConst.ImportPage] = typeof(ImportPageDlg),
            [LrdGlobalConst.ViewPage] = typeof(ViewPageDlg), [LrdGlobalConst.PlayerSetting] = typeof(PlayerSetting),
            [LrdGlobalConst.PerformancePage] = typeof(PerformanceDlg),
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
            foreach (var key in SettingKeys.Keys)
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
        /// Fills LrdGlobalData from the user's document, each key that it holds with its type; the
        /// keys it lacks are left as they are. FirstCreateConfigStore is true when there is no
        /// document yet (the client also gives an empty document when the Config Store cannot be
        /// reached, so the client then starts with its defaults). The client is awaited on a pool
        /// thread, as its awaits would otherwise wait for the blocked caller's thread.
        /// </summary>
        public void LoadXml()
        {
            var gd = LrdGlobalData.GetInstance();
            string json = Task.Run(() => configStore.GetConfigDocument()).GetAwaiter().GetResult();
            gd[LrdGlobalConst.FirstCreateConfigStore] = string.IsNullOrEmpty(json);
            if (string.IsNullOrEmpty(json)) return;

            JObject settings;
            try
            {
                settings = JObject.Parse(json);
            }
            catch (JsonReaderException)
            {
                // the placeholder value "new" that SetConfigDocuments creates a document with
                return;
            }
            foreach (var key in SettingKeys)
            {
                JToken value = settings[key.Key.ToString()];
                if (value != null) gd[key.Key] = value.ToObject(key.Value);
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
