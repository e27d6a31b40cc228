/*
 * Keeps the stored data's schema versions and last backup time in one sys-config.json file inside
 * a given directory, written as indented UTF-8 JSON. Each save first reads the current file and
 * changes a single field, so saving versions keeps the date and saving the date keeps the
 * versions.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using CYLAREX.EDIUS.Hub;

namespace CYLAREX.EDIUS.Hub.CBL
{
    class SchemaVersionLoaderForCBLV3
    {
        class ConfigFile
        {
            public DBSchemaVersions dataVersions { get; set; }
            public DateTime? lastBackupDate { get; set; }
        }

        static string ConfigFileName => "sys-config.json";

        /// <summary>
        /// Any read or parse failure, including a missing file or directory, yields an empty
        /// config, so callers get null versions or a null date rather than an exception.
        /// </summary>
        static SchemaVersionLoaderForCBLV3.ConfigFile _LoadConfig(string dirPath, string fileName)
        {
            try
            {
                var str = File.ReadAllText(Path.Combine(dirPath, fileName), Encoding.UTF8);

                return EHCommonExtensions.DeserializeJsonString<SchemaVersionLoaderForCBLV3.ConfigFile>(str);
            }
            catch
            {
                return new SchemaVersionLoaderForCBLV3.ConfigFile();
            }
        }

        /// <summary>
        /// Creates the directory when it is absent, so a stamp can be written before any data
        /// exists; the whole file is overwritten each time.
        /// </summary>
        static void _SaveConfig(string dirPath, string fileName, SchemaVersionLoaderForCBLV3.ConfigFile config)
        {
            var options = EHCommonExtensions.GetJsonSerializerOptions();
            options.WriteIndented = true;

            var strBytes = JsonSerializer.SerializeToUtf8Bytes(config, options);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            File.WriteAllBytes(Path.Combine(dirPath, fileName), strBytes);
        }

        public static DBSchemaVersions LoadSchemaVersions(string dirPath)
        {
            var cfg = _LoadConfig(dirPath, ConfigFileName);
            return cfg.dataVersions;
        }

        public static void SaveSchemaVersions(string dirPath, DBSchemaVersions versions)
        {
            var cfg = _LoadConfig(dirPath, ConfigFileName);
            cfg.dataVersions = versions;
            _SaveConfig(dirPath, ConfigFileName, cfg);
        }

        public static DateTime? LoadDate(string dirPath)
        {
            var cfg = _LoadConfig(dirPath, ConfigFileName);
            return cfg.lastBackupDate;
        }

        public static void SaveDate(string dirPath)
        {
            var cfg = _LoadConfig(dirPath, ConfigFileName);
            // Records the current UTC time; EnumBackup orders backups with equal versions by this
            // value.
            cfg.lastBackupDate = DateTime.UtcNow;
            _SaveConfig(dirPath, ConfigFileName, cfg);
        }
    }
}
