/*
 * Registers the Couchbase Lite configuration services with dependency injection and works out the
 * on-disk folders for databases, index databases and logs. Every AddCBLConfig overload passes its
 * arguments to the full one. That overload stores the directory name and schema version options as
 * CBLInternalConfig and registers singleton location, name, schema and database configs.
 * CBLLocationConfig takes its root folder from the DBLocation setting or from a per-platform
 * default, and the path extension methods build root, data folder, then the db, index or log
 * subfolder. CBLDBConfig reads the configured log level once and uses it when file logging is
 * switched on.
 */
using System;
using System.IO;
using Couchbase.Lite;
using Couchbase.Lite.Logging;
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Options filled in by AddCBLConfig; the schema version members stay null when an overload
    /// without them is used.
    /// </summary>
    public class CBLInternalConfig
    {
        public string ServiceDataDirName { get; set; }
        public DBSchemaVersions Versions { get; set; }
        public DBSchemaVersions[] NoBackupVersions { get; set; }
        public (int, DBSchemaVersions)[] TakeoverBreakingVersionSet { get; set; }
    }

    public static class CBLConfigExtensions
    {
        public static IServiceCollection AddCBLConfig(this IServiceCollection services, string serviceDataDirName)
        {
            // Passing a null name config means the full overload registers a CBLNameConfigV3, so
            // data goes under "data2".
            return AddCBLConfig(services, serviceDataDirName, nameCfg: null, versions: null, noBackupVersions: null, takeoverBreakingVersionSet: null);
        }

        public static IServiceCollection AddCBLConfig(this IServiceCollection services, string serviceDataDirName, DBSchemaVersions versions, DBSchemaVersions[] noBackupVersions)
        {
            return AddCBLConfig(services, serviceDataDirName, nameCfg: null, versions, noBackupVersions, takeoverBreakingVersionSet: null);
        }

        public static IServiceCollection AddCBLConfig(this IServiceCollection services, string serviceDataDirName, DBSchemaVersions versions, DBSchemaVersions[] noBackupVersions, (int, DBSchemaVersions)[] takeoverBreakingVersionSet)
        {
            return AddCBLConfig(services, serviceDataDirName, nameCfg: null, versions, noBackupVersions, takeoverBreakingVersionSet);
        }

        public static IServiceCollection AddCBLConfig(this IServiceCollection services, string serviceDataDirName, ICBLNameConfig nameCfg)
        {
            return AddCBLConfig(services, serviceDataDirName, nameCfg, versions: null, noBackupVersions: null, takeoverBreakingVersionSet: null);
        }

        /// <summary>
        /// The Configure delegate is only queued here and runs when
        /// IOptions&lt;CBLInternalConfig&gt; is first resolved, so the captured arguments are read
        /// then.
        /// </summary>
        public static IServiceCollection AddCBLConfig(this IServiceCollection services,
            string serviceDataDirName, ICBLNameConfig nameCfg,
            DBSchemaVersions versions, DBSchemaVersions[] noBackupVersions,
            (int, DBSchemaVersions)[] takeoverBreakingVersionSet)
        {
            // The name config is registered as a ready-made instance, so CBLLocationConfig and
            // CBLDBConfig share the same folder names.
            return services
                .Configure<CBLInternalConfig>(opt =>
                {
                    opt.ServiceDataDirName = serviceDataDirName;
                    opt.Versions = versions;
                    opt.NoBackupVersions = noBackupVersions;
                    opt.TakeoverBreakingVersionSet = takeoverBreakingVersionSet;
                })
                .AddSingleton<ICBLLocationConfig, CBLLocationConfig>()
                .AddSingleton<ICBLNameConfig>(nameCfg ?? new CBLNameConfigV3())
                .AddSingleton<ICBLSchemaConfig, CBLSchemaConfig>()
                .AddSingleton<IDBConfig, CBLDBConfig>();
        }

        /// <summary>
        /// One CBLSyncService singleton is registered, and both interface registrations resolve
        /// that concrete registration, so ISyncService and ICBLSyncService give back the same
        /// instance.
        /// </summary>
        public static IServiceCollection AddCBLSyncService(this IServiceCollection services)
        {
            return services
                .AddSingleton<CBLSyncService>()
                .AddSingleton<ISyncService>(x => x.GetService<CBLSyncService>())
                .AddSingleton<ICBLSyncService>(x => x.GetService<CBLSyncService>())
                .AddSingleton<ICBLRemoteDatabaseFactory, CBLRemoteDatabaseFactory>()
                .AddSingleton<ICBLReplicatorFactory, CBLReplicatorFactory>();
        }

        /// <summary>
        /// Example: a RootDirPath of "C:\X" with CBLNameConfigV3 gives "C:\X\data2", and
        /// GetDbDirPath then gives "C:\X\data2\db".
        /// </summary>
        public static string GetDataDirPath(this ICBLLocationConfig config, ICBLNameConfig name)
        {
            return Path.Combine(config.RootDirPath, name.DataDirName);
        }

        public static string GetDbDirPath(this ICBLLocationConfig config, ICBLNameConfig name)
        {
            return Path.Combine(config.GetDataDirPath(name), name.DbDirName);
        }

        public static string GetIndexDirPath(this ICBLLocationConfig config, ICBLNameConfig name)
        {
            return Path.Combine(config.GetDataDirPath(name), name.IndexDirName);
        }

        public static string GetLogDirPath(this ICBLLocationConfig config, ICBLNameConfig name)
        {
            return Path.Combine(config.GetDataDirPath(name), name.LogDirName);
        }

        /// <summary>
        /// Example: a master database named "hub" and the view "byDate" give "hub-byDate-view"; the
        /// name depends only on the raw database name and the view name.
        /// </summary>
        public static string GetViewDBName(this CBLDatabase masterDB, string viewName)
        {
            return masterDB.RawDB.Name + "-" + viewName + "-view";
        }
    }

    /// <summary>
    /// Differs from V3 only in the data folder and backup extension, so choosing one or the other
    /// decides which folder set the databases are opened from.
    /// </summary>
    public class CBLNameConfigV2 : CBLNameConfigX, ICBLNameConfig
    {
        public CBLNameConfigV2() : base("data", "bak")
        {
        }
    }

    public class CBLNameConfigV3 : CBLNameConfigX, ICBLNameConfig
    {
        public CBLNameConfigV3() : base("data2", "bak2")
        {
        }
    }

    /// <summary>
    /// The data folder and backup extension come from the constructor, while the db, index and log
    /// subfolder names are fixed for every variant.
    /// </summary>
    public class CBLNameConfigX : ICBLNameConfig
    {
        public CBLNameConfigX(string dataDirName, string backupExt)
        {
            DataDirName = dataDirName;
            BackupExt = backupExt;
        }

        public virtual string DataDirName { get; }
        public string BackupExt { get; }
        public string DbDirName => "db";
        public string IndexDirName => "index";
        public string LogDirName => "log";
    }

    public class CBLLocationConfig : ICBLLocationConfig
    {
        private ICBLNameConfig nameCfg;

        /// <summary>
        /// On Windows the root is the shared application-data folder and on other platforms the
        /// user's documents folder, followed by fixed vendor and product folders and then dirName.
        /// </summary>
        public static string GetDefaultLocation(string dirName)
        {
            var root = Environment.OSVersion.Platform == PlatformID.Win32NT ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return Path.Combine(root, "Example Vendor", "Chorus Hub", dirName);
        }

        public CBLLocationConfig(ICBLNameConfig nameCfg, IOptions<CouchbaseLiteSettings> cblSettingsOpt, IOptions<CBLInternalConfig> internalCfgOpt)
        {
            this.nameCfg = nameCfg;
            var cblSettings = cblSettingsOpt.Value;
            var internalCfg = internalCfgOpt.Value;
            // A non-empty DBLocation replaces the default root; null or empty falls back to the
            // platform default built from ServiceDataDirName.
            if (!string.IsNullOrEmpty(cblSettings.DBLocation))
            {
                RootDirPath = cblSettings.DBLocation;
            }
            else
            {
                RootDirPath = GetDefaultLocation(internalCfg.ServiceDataDirName);
            }
        }

        public string RootDirPath { get; }

        /// <summary>
        /// Main databases live in the db subfolder, and GetDatabaseConfigurationForIndex points
        /// view databases at the index subfolder of the same data folder.
        /// </summary>
        public DatabaseConfiguration GetDatabaseConfiguration()
        {
            var config = new DatabaseConfiguration();
            config.Directory = this.GetDbDirPath(nameCfg);
            return config;
        }

        public DatabaseConfiguration GetDatabaseConfigurationForIndex()
        {
            var config = new DatabaseConfiguration();
            config.Directory = this.GetIndexDirPath(nameCfg);
            return config;
        }
    }

    public class CBLDBConfig : IDBConfig
    {
        private ICBLLocationConfig locationCfg;
        private ICBLNameConfig nameCfg;
        /// <summary>
        /// Stays Warning when DBLogLevel is missing or cannot be parsed.
        /// </summary>
        private LogLevel logLevel = LogLevel.Warning;

        public CBLDBConfig(ICBLLocationConfig locationCfg, ICBLNameConfig nameCfg, IOptions<CouchbaseLiteSettings> cblSettingsOpt)
        {
            this.locationCfg = locationCfg;
            this.nameCfg = nameCfg;

            var cblSettings = cblSettingsOpt.Value;
            // Parsing ignores case, so "error" becomes LogLevel.Error; an unknown name throws, and
            // the empty catch keeps the Warning default.
            try
            {
                if (!string.IsNullOrEmpty(cblSettings?.DBLogLevel))
                {
                    logLevel = Enum.Parse<LogLevel>(cblSettings.DBLogLevel, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Database.Log.File is static, so this setting applies to the whole process; disabling
        /// clears the folder and sets the level to None.
        /// </summary>
        public void EnableFileLogging(bool enabled)
        {
            if (enabled)
            {
                Database.Log.File.Config = new LogFileConfiguration(locationCfg.GetLogDirPath(nameCfg));
                Database.Log.File.Level = logLevel;
            }
            else
            {
                Database.Log.File.Config = null;
                Database.Log.File.Level = LogLevel.None;
            }
        }
    }
}
