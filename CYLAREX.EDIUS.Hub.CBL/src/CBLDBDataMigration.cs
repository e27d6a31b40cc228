/*
 * Compares the schema versions stamped in the live database directory with the configured
 * versions, then brings the stored data in line. It leaves the data alone when the versions match,
 * migrates it in place, or moves it aside and restores the newest compatible backup or an
 * older-format (V2) data directory, migrating that when needed. Migrate drives the whole decision.
 * The static helpers read and write the version and backup-date stamps through
 * SchemaVersionLoaderForCBLV3, and EnumBackup and FindLatestBackup scan backup directories under
 * the root. The caller's doMigration callback does the actual migration work on a scratch
 * directory, which is then renamed to the live data directory. Every path except the early return
 * ends by stamping the configured versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLDBDataMigration : ICBLDBDataMigration, IDBDataMigration
    {
        /// <summary>
        /// Candidate source to restore from: dir is the directory to copy, or null when nothing is
        /// restored and only the target versions matter; backedupAt stays DateTime.MinValue when no
        /// date stamp exists.
        /// </summary>
        class Backup
        {
            public string dir { get; set; }
            public DBSchemaVersions versions { get; set; }
            public DateTime backedupAt { get; set; }
        }

        readonly ILogger<CBLDBDataMigration> logger;
        ICBLLocationConfig locCfg;
        ICBLNameConfig nameCfg;
        /// <summary>
        /// Supplies the target versions, the takeover table and the NoBackupVersions list that
        /// Migrate consults.
        /// </summary>
        ICBLSchemaConfig config;

        public static DBSchemaVersions? LoadSchemaVersions(string dirPath)
        {
            return SchemaVersionLoaderForCBLV3.LoadSchemaVersions(dirPath);
        }

        public static void SaveSchemaVersions(string dirPath, DBSchemaVersions versions)
        {
            SchemaVersionLoaderForCBLV3.SaveSchemaVersions(dirPath, versions);
        }

        /// <summary>
        /// A missing directory counts as empty, so callers skip backing up or moving a store that
        /// was never created.
        /// </summary>
        public static bool IsDirEmpty(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                return true;
            }

            var entries = Directory.EnumerateFileSystemEntries(dirPath);
            if (!entries.Any())
            {
                return true;
            }

            return false;
        }

        public static DateTime? LoadDate(string dirPath)
        {
            return SchemaVersionLoaderForCBLV3.LoadDate(dirPath);
        }

        public static void SaveDate(string dirPath)
        {
            SchemaVersionLoaderForCBLV3.SaveDate(dirPath);
        }

        /// <summary>
        /// Returns backups under the root whose directory name ends with "." plus BackupExt
        /// (case-insensitive) and whose stamp has the given breaking version. They are sorted
        /// ascending by versions, then by backup date. The result is an empty list when the root
        /// does not exist.
        /// </summary>
        static List<Backup> EnumBackup(ICBLLocationConfig locCfg, ICBLNameConfig nameCfg, int breakingVersion)
        {
            if (!Directory.Exists(locCfg.RootDirPath))
            {
                return new List<Backup>();
            }

            var q1 = Directory.EnumerateDirectories(locCfg.RootDirPath)
                .Select(dir =>
                {
                    if (!dir.EndsWith($".{nameCfg.BackupExt}", StringComparison.OrdinalIgnoreCase))
                    {
                        // Non-backup directories get null versions, so the Where below drops them
                        // without reading any stamp.
                        return (dir: dir, versions: (DBSchemaVersions)null);
                    }

                    var versions = CBLDBDataMigration.LoadSchemaVersions(Path.Combine(dir, nameCfg.DbDirName));

                    return (dir: dir, versions: versions);
                })
                .Where(x =>
                {
                    return x.versions != null && x.versions.BreakingVersion == breakingVersion;
                })
                .Select(x =>
                {
                    var backedupAt = CBLDBDataMigration.LoadDate(Path.Combine(x.dir, nameCfg.DbDirName));
                    // Undated backups get DateTime.MinValue and so sort before dated ones with
                    // equal versions.
                    return new Backup { dir = x.dir, versions = x.versions, backedupAt = backedupAt ?? DateTime.MinValue };
                })
                .OrderBy(x => x.versions)
                .ThenBy(x => x.backedupAt);

            var lst = q1.ToList();

            return lst;
        }

        /// <summary>
        /// Walks the ascending list from the end, so it returns the highest-versioned backup, and
        /// among equal versions the most recently dated, whose versions do not compare above the
        /// given ones. Returns null when none qualifies or none exists.
        /// </summary>
        static Backup FindLatestBackup(ICBLLocationConfig locCfg, ICBLNameConfig nameCfg, DBSchemaVersions versions)
        {
            var lst = EnumBackup(locCfg, nameCfg, versions.BreakingVersion);

            for (var i = lst.Count - 1; i >= 0; i--)
            {
                if (lst[i].versions.CompareTo(versions) <= 0)
                {
                    return lst[i];
                }
            }

            return null;
        }

        public CBLDBDataMigration(
            ILogger<CBLDBDataMigration> logger
            , ICBLLocationConfig locCfg
            , ICBLNameConfig nameCfg
            , ICBLSchemaConfig config)
        {
            this.logger = logger;
            this.locCfg = locCfg;
            this.nameCfg = nameCfg;
            this.config = config;
        }

        #region IDBDataMigration

        /// <summary>
        /// Created on the first Migrate call when not set beforehand; maps versions to the backup
        /// directory path used for moving or copying current data aside.
        /// </summary>
        public CBLDBDataMigrationContext Context { get; set; }

        public DBSchemaVersions? GetSchemaVersions()
        {
            // Null when the live database directory has no readable stamp.
            return CBLDBDataMigration.LoadSchemaVersions(this.locCfg.GetDbDirPath(this.nameCfg));
        }

        /// <summary>
        /// doMigration receives the directory being migrated plus the from and to versions. It runs
        /// only when the relevant migration version changes, while model-only upgrades just
        /// restamp. Returns a new result without touching the disk when stored and configured
        /// versions match exactly.
        /// </summary>
        public DBDataMigrationResult Migrate(DBDataMigrationFlags flags, Action<string, DBSchemaVersions, DBSchemaVersions> doMigration) // (processingDirPath, fromVersions, toVersions)
        {
            if (this.Context == null)
            {
                this.Context = new CBLDBDataMigrationContext(locCfg, nameCfg);
            }

            var versions = CBLDBDataMigration.LoadSchemaVersions(this.locCfg.GetDbDirPath(this.nameCfg));

            Backup backup = null;
            DBSchemaVersions takeover = null;

            #region Determine Backup

            // No stamped versions: look for a backup with the configured breaking version, then
            // for V2 data. If both fail, fall back to a dir-less Backup, so any current contents
            // are moved aside and the store keeps only the new stamp.
            if (versions == null)
            {
                #region 1.Find latest backup, 2.Try to take over CBLV2

                backup = FindLatestBackup(locCfg, nameCfg, config.Versions);

                if (backup == null)
                {
                    var nameCfgV2 = new CBLNameConfigV2();

                    if (nameCfg.DataDirName != nameCfgV2.DataDirName) // Try to take over CBLV2
                    {
                        var versionsV2 = SchemaVersionLoaderForCBLV2.LoadSchemaVersions(locCfg.GetDbDirPath(nameCfgV2));
                        if (versionsV2 != null)
                        {
                            // V2 data is accepted when its breaking and migration versions equal
                            // the configured ones and its model version is not higher. Otherwise
                            // the takeover table is searched for an entry for the V2 breaking
                            // version whose target matches the configured versions the same way.
                            // When the first test passes, takeover stays null; when no entry
                            // matches, FirstOrDefault gives a default tuple whose taken is null,
                            // so the test fails.
                            if ((versionsV2.BreakingVersion == this.config.Versions.BreakingVersion
                                && versionsV2.MigrationVersion == this.config.Versions.MigrationVersion
                                && versionsV2.ModelVersion <= this.config.Versions.ModelVersion)
                                || (takeover = config.TakeoverBreakingVersionSet.FirstOrDefault(x => x.breakingVer == versionsV2.BreakingVersion
                                                                                    && x.taken.BreakingVersion == this.config.Versions.BreakingVersion
                                                                                    && x.taken.MigrationVersion == this.config.Versions.MigrationVersion
                                                                                    && x.taken.ModelVersion <= this.config.Versions.ModelVersion
                                                                                    ).taken) != null)
                            {
                                // The V2 data directory becomes the restore source; backedupAt
                                // keeps its default value.
                                backup = new Backup { dir = locCfg.GetDataDirPath(nameCfgV2), versions = versionsV2 };
                            }
                        }
                    }
                }

                if (backup == null)
                {
                    backup = new Backup { versions = this.config.Versions };
                }

                #endregion
            }
            else if (versions.BreakingVersion < config.Versions.BreakingVersion)
            {
                #region Try to take over

                // An older breaking version can be upgraded in place only through a takeover entry
                // whose target has the configured breaking version. Without such an entry, the
                // data is moved aside and nothing is restored.
                if ((takeover = config.TakeoverBreakingVersionSet.FirstOrDefault(x => x.breakingVer == versions.BreakingVersion
                                                                        && x.taken.BreakingVersion == this.config.Versions.BreakingVersion
                                                                        ).taken) != null)
                {
                    backup = null;
                }
                else
                {
                    backup = new Backup { versions = this.config.Versions };
                }

                #endregion
            }
            else if (versions.BreakingVersion > config.Versions.BreakingVersion)
            {
                #region Find latest backup

                // Stored data is newer than the configured versions, so it is replaced by the
                // latest compatible backup, or just moved aside when no backup qualifies.
                backup = FindLatestBackup(locCfg, nameCfg, config.Versions);
                if (backup == null)
                {
                    backup = new Backup();
                    backup.versions = this.config.Versions;
                }

                #endregion
            }
            else if (versions.MigrationVersion < config.Versions.MigrationVersion)
            {
                //data migration is allowed?
                if (flags.HasFlag(DBDataMigrationFlags.DontMigrateWhenUpgradeMigrationVersion))
                {
                    // Without the DontMigrateWhenUpgradeMigrationVersion flag, backup stays null and the in-place path runs.
                    backup = new Backup { versions = this.config.Versions };
                }
                else
                {
                    backup = null;
                }
            }
            else if (versions.MigrationVersion > config.Versions.MigrationVersion)
            {
                #region Find latest backup

                // Same handling as a newer breaking version.
                backup = FindLatestBackup(locCfg, nameCfg, config.Versions);
                if (backup == null)
                {
                    backup = new Backup();
                    backup.versions = this.config.Versions;
                }

                #endregion
            }
            else if (versions.ModelVersion < config.Versions.ModelVersion)
            {
                // With equal breaking and migration versions, a lower model version takes the
                // in-place path, where doMigration is not called and only the stamp changes.
                // Example: stored (3,2,4) and configured (3,2,5) produce a backup copy and a
                // restamp to (3,2,5).
                backup = null;
            }
            else if (versions.ModelVersion > config.Versions.ModelVersion)
            {
                #region Find latest backup

                // Same handling as a newer breaking version.
                backup = FindLatestBackup(locCfg, nameCfg, config.Versions);
                if (backup == null)
                {
                    backup = new Backup();
                    backup.versions = this.config.Versions;
                }

                #endregion

            }
            else
            {
                logger.LogInformation($"Data Version ({locCfg.GetDataDirPath(nameCfg)}): {versions.ToDottedString()}");
                // Early return skips both the backup and the final restamp.
                return new CBLMigrationResult();
            }

            if (versions != null)
            {
                logger.LogWarning($"Data Version ({locCfg.GetDataDirPath(nameCfg)}): {versions.ToDottedString()}");
            }
            logger.LogWarning($"Data Version (Current): {config.Versions.ToDottedString()}");

            #endregion

            #region Data Migration, Backup and Restore

            var result = new CBLMigrationResult();
            // Fixed scratch path under the root; both migration branches build the migrated data
            // here and then rename it to the live data directory.
            var migratingDbDirPath = Path.Combine(locCfg.RootDirPath, "data.migrating");
            var dataOP = new DataOperator(logger, nameCfg);

            if (backup == null)  // only migration
            {
                // Copied rather than moved, because the in-place path keeps working on the live
                // data. Skipped for an empty store or for versions listed in NoBackupVersions.
                if (!IsDirEmpty(this.locCfg.GetDbDirPath(this.nameCfg))
                     && !config.NoBackupVersions.Any(x => x.CompareTo(versions) == 0)
                   )
                {
                    // The context picks the backup directory from the stored versions.
                    var backupDirPath = this.Context.GetBackupDir(versions);
                    dataOP.Copy(locCfg.GetDataDirPath(nameCfg), backupDirPath, false);
                    result.backedupDirPath = backupDirPath;
                }

                // Migrates only when the source migration version differs from the configured one,
                // using the takeover target's version when a takeover applies. Example: stored
                // (3,1,4) with configured (3,2,5) calls doMigration from (3,1,4) to (3,2,5).
                if ((takeover == null && versions.MigrationVersion != config.Versions.MigrationVersion)
                    || takeover != null && takeover.MigrationVersion != config.Versions.MigrationVersion
                    )
                {
                    // do migration
                    result.migrated = (from: versions, to: config.Versions);
                    // Clears anything left at the scratch path before the live data is renamed
                    // there.
                    dataOP.Delete(migratingDbDirPath);
                    dataOP.Rename(locCfg.GetDataDirPath(nameCfg), migratingDbDirPath);
                    doMigration(migratingDbDirPath, result.migrated.from, result.migrated.to);

                    // Stamps the migrated data with the configured versions before it is renamed
                    // back to the live data directory.
                    CBLDBDataMigration.SaveSchemaVersions(Path.Combine(
                                                         migratingDbDirPath
                                                        , nameCfg.DataDirName
                                                        , nameCfg.DbDirName
                                                        )
                                                        , config.Versions);
                    dataOP.Rename(migratingDbDirPath, locCfg.GetDataDirPath(nameCfg));
                }
            }
            else     // backup and restore
            {
                // Moved rather than copied, so the live data directory is gone before a backup is
                // restored into it.
                if (!IsDirEmpty(this.locCfg.GetDbDirPath(this.nameCfg)))
                {
                    var backupDirPath = Context.GetBackupDir(versions);
                    dataOP.Move(locCfg.GetDataDirPath(nameCfg), backupDirPath);
                    result.backedupDirPath = backupDirPath;
                }

                // A dir-less Backup restores nothing and leaves the store with only the stamp
                // written at the end.
                if (!String.IsNullOrEmpty(backup.dir))
                {
                    if ((takeover == null && backup.versions.MigrationVersion != config.Versions.MigrationVersion)
                        || takeover != null && takeover.MigrationVersion != config.Versions.MigrationVersion
                    )
                    {
                        // do migration
                        result.migrated = (from: backup.versions, to: config.Versions);
                        dataOP.Delete(migratingDbDirPath);
                        // The backup is copied, not renamed, so the backup directory itself
                        // survives the migration.
                        dataOP.Copy(backup.dir, migratingDbDirPath, false);
                        doMigration(migratingDbDirPath, result.migrated.from, result.migrated.to);

                        CBLDBDataMigration.SaveSchemaVersions(Path.Combine(
                                                             migratingDbDirPath
                                                            , nameCfg.DataDirName
                                                            , nameCfg.DbDirName
                                                            )
                                                            , config.Versions);
                        dataOP.Rename(migratingDbDirPath, locCfg.GetDataDirPath(nameCfg));
                    }
                    else
                    {
                        // no migration
                        dataOP.Copy(backup.dir, locCfg.GetDataDirPath(nameCfg), false);
                    }

                    result.restoredDirPath = backup.dir;
                }
            }

            // Runs on every path past the early return. It also writes a stamp for a store that
            // was empty or only moved aside, so the next run matches and returns early.
            CBLDBDataMigration.SaveSchemaVersions(this.locCfg.GetDbDirPath(this.nameCfg), config.Versions);

            return result;

            #endregion
        }

        #endregion
    }
}
