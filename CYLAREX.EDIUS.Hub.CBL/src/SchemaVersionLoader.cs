/*
 * Supports moving database data on disk during migration. CBLMigrationResult reports the backup
 * and restore folders and the schema versions migrated between. DataOperator renames, deletes,
 * moves and copies data folders, and CBLDBDataMigrationContext builds a distinct backup folder
 * name for each instance. SchemaVersionLoaderForCBLV2 reads and writes the schema versions and
 * last backup date kept in a SYSTEM document of a config database; when reading, it tries the
 * database name sys-config before config.
 */
using Couchbase.Lite;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.CBL;

public class CBLMigrationResult : DBDataMigrationResult
{
    public string? backedupDirPath { get; set; }
    public string? restoredDirPath { get; set; }
    public (DBSchemaVersions from, DBSchemaVersions to) migrated { get; set; }
}

public class DataOperator
{
    private ILogger logger;
    private ICBLNameConfig nameCfg;

    public DataOperator(ILogger logger, ICBLNameConfig nameCfg)
    {
        this.logger = logger;
        this.nameCfg = nameCfg;
    }

    public void Rename(string srcDirPath, string dstDirPath)
    {
        logger.LogInformation($"Rename: {srcDirPath} to {dstDirPath}");
        Directory.Move(srcDirPath, dstDirPath);
    }
    public void Delete(string dirPath)
    {
        if (Directory.Exists(dirPath))
        {
            logger.LogInformation($"Delete: {dirPath}");
            Directory.Delete(dirPath, true);
        }
    }
    public void Move(string srcDirPath, string dstDirPath)
    {
        Directory.Move(srcDirPath, dstDirPath);
    }
    /// <summary>
    /// Works only on the top level of srcDirPath. Files are copied one by one, and an existing
    /// destination file makes the copy throw. Subfolders are copied except those whose names
    /// contain .cblite or equal the index folder name, temp or tmp, ignoring case.
    /// </summary>
    public void Copy(string srcDirPath, string dstDirPath, bool deleteSrc = false)
    {
        var verb = deleteSrc ? "Move" : "Copy";
        logger.LogInformation($"{verb}: {srcDirPath} to {dstDirPath}");

        var files = Directory.EnumerateFiles(srcDirPath).Select(x => Path.GetFileName(x)).ToList();
        var dirs = Directory.EnumerateDirectories(srcDirPath).Select(x => Path.GetFileName(x)).Where(x => x.IndexOf(".cblite") < 0 && string.Compare(x, nameCfg.IndexDirName, true) != 0 && string.Compare(x, "temp", true) != 0 && string.Compare(x, "tmp", true) != 0).ToList();
        foreach (var dir in dirs)
        {
            var srcSubDirPath = Path.Combine(srcDirPath, dir);
            var dstSubDirPath = Path.Combine(dstDirPath, dir);
            new DirectoryInfo(srcSubDirPath).CopyTo(dstSubDirPath, true);
        }
        foreach (var file in files)
        {
            var srcFilePath = Path.Combine(srcDirPath, file);
            var dstFilePath = Path.Combine(dstDirPath, file);
            new FileInfo(srcFilePath).CopyTo(dstFilePath, false);
        }
        // When anything was copied, the copy gets a fresh backup date in its database folder.
        if (dirs.Count > 0 || files.Count > 0)
            SchemaVersionLoaderForCBLV3.SaveDate(Path.Combine(dstDirPath, nameCfg.DbDirName));

        // The source is removed as a whole, excluded subfolders included, after its read-only
        // flags are cleared.
        if (deleteSrc)
        {
            new DirectoryInfo(srcDirPath).UncheckReadOnly(true);
            Directory.Delete(srcDirPath, true);
        }
    }
}

public class CBLDBDataMigrationContext
{
    /// <summary>
    /// Shared counter that gives each context its own number, so two backups named within the same
    /// second still differ.
    /// </summary>
    private static int _sSequenceNo = 0;
    private int sequenceNo;
    public DateTime now { get; } = DateTime.Now;
    private ICBLLocationConfig locCfg;
    private ICBLNameConfig nameCfg;

    public CBLDBDataMigrationContext(ICBLLocationConfig locCfg, ICBLNameConfig nameCfg)
    {
        this.locCfg = locCfg;
        this.nameCfg = nameCfg;
        this.sequenceNo = _sSequenceNo++;
    }
    /// <summary>
    /// Example: with DataDirName data and BackupExt bak, the first context created gives
    /// data-v&lt;dotted versions&gt;-&lt;14-digit local time&gt;.0.bak under RootDirPath. The -v
    /// part is left out when srcVersions is null.
    /// </summary>
    public string GetBackupDir(DBSchemaVersions? srcVersions)
    {
        var backupDirName = nameCfg.DataDirName;
        if (srcVersions != null)
            backupDirName += $"-v{srcVersions.ToDottedString()}";
        backupDirName += $"-{now.ToString("yyyyMMddHHmmss")}.{sequenceNo}.{nameCfg.BackupExt}";
        return Path.Combine(locCfg.RootDirPath, backupDirName);
    }
}

internal class SchemaVersionLoaderForCBLV2
{
    private static string configDbName = "sys-config";
    private static string systemDocId = "SYSTEM";

    private static Database? OpenDB(string name, string dirPath, bool createOnNotExists)
    {
        var dbConfig = new DatabaseConfiguration()
        {
            Directory = dirPath,
        };
        // When creation is not wanted, a missing database yields null instead of an empty new one.
        if (!createOnNotExists)
        {
            if (!Database.Exists(name, dbConfig.Directory))
                return null;
        }
        var rv = Utility.OpenDatabase(name, dbConfig);
        return rv;
    }

    /// <summary>
    /// Returns null when the database, the SYSTEM document, the dataVersions dictionary or any of
    /// its three integers is missing.
    /// </summary>
    private static DBSchemaVersions? _LoadSchemaVersions(string dirPath, string dbName)
    {
        using var db = OpenDB(dbName, dirPath, false);
        if (db == null)
            return null;

        using var doc = db.GetDocument(systemDocId);
        if (doc == null)
            return null;

        var dv = doc.GetDictionary("dataVersions");
        if (dv == null)
            return null;

        var breakingVersion = dv.GetNullableInt("breakingVersion");
        var migrationVersion = dv.GetNullableInt("migrationVersion");
        var modelVersion = dv.GetNullableInt("modelVersion");
        if (breakingVersion == null || migrationVersion == null || modelVersion == null)
            return null;

        return new DBSchemaVersions(breakingVersion.Value, migrationVersion.Value, modelVersion.Value);
    }

    /// <summary>
    /// Reads from a copy of the database folder placed in copy.temp, so the original files are
    /// never opened. The copy is deleted even when reading fails. A database without db.sqlite3
    /// gives null without any copying.
    /// </summary>
    private static DBSchemaVersions? _CopyAndLoadSchemaVersions(string dirPath, string dbName)
    {
        var srcDBPath = Path.Combine(dirPath, $"{dbName}.cblite2");

        var fn = Path.Combine(srcDBPath, "db.sqlite3");
        if (!File.Exists(fn))
            return null;

        var tempRoot = Directory.CreateDirectory(Path.Combine(dirPath, "copy.temp"));
        try
        {
            var dstDBPath = Path.Combine(tempRoot.FullName, $"{dbName}.cblite2");
            new DirectoryInfo(srcDBPath).CopyTo(dstDBPath, true);

            return _LoadSchemaVersions(tempRoot.FullName, dbName);
        }
        finally
        {
            tempRoot.Delete(true);
        }
    }

    public static DBSchemaVersions? LoadSchemaVersions(string dirPath)
    {
        return _CopyAndLoadSchemaVersions(dirPath, configDbName) ?? _CopyAndLoadSchemaVersions(dirPath, "config");
    }

    public static void SaveSchemaVersions(string dirPath, DBSchemaVersions versions)
    {
        using var db = OpenDB(configDbName, dirPath, true)!;
        using var doc = db.GetDocument(systemDocId);
        // Edits the existing SYSTEM document when one is present, so fields other than
        // dataVersions are kept.
        using var mdoc = doc?.ToMutable() ?? new MutableDocument(systemDocId);

        var ns = new MutableDictionaryObject();
        ns.SetInt("breakingVersion", versions.BreakingVersion);
        ns.SetInt("migrationVersion", versions.MigrationVersion);
        ns.SetInt("modelVersion", versions.ModelVersion);
        mdoc.SetDictionary("dataVersions", ns);

        db.Save(mdoc);
    }

    private static DateTime? _LoadDate(string dirPath, string dbName)
    {
        using var db = OpenDB(dbName, dirPath, false);
        if (db == null)
            return null;

        using var doc = db.GetDocument(systemDocId);
        if (doc == null)
            return null;

        if (!doc.Contains("lastBackupDate"))
            return null;

        var date = doc.GetDate("lastBackupDate");

        // Returns the clock time of the stored value without converting it to local time.
        return date.DateTime;
    }

    public static DateTime? LoadDate(string dirPath)
    {
        // Unlike LoadSchemaVersions, this opens the database in place, not from a copy.
        return _LoadDate(dirPath, configDbName) ?? _LoadDate(dirPath, "config");
    }

    public static void SaveDate(string dirPath)
    {
        using var db = OpenDB(configDbName, dirPath, true)!;
        using var doc = db.GetDocument(systemDocId);
        using var mdoc = doc?.ToMutable() ?? new MutableDocument(systemDocId);

        // The date is stored as the current UTC time with a zero offset.
        mdoc.SetDate("lastBackupDate", new DateTimeOffset(DateTime.UtcNow));

        db.Save(mdoc);
    }
}
