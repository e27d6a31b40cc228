/*
 * Runs a data migration with optional flags and an optional callback, and returns a
 * DBDataMigrationResult.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    public interface IDBDataMigration
    {
        DBDataMigrationResult Migrate(DBDataMigrationFlags flags = DBDataMigrationFlags.None, Action<string, DBSchemaVersions, DBSchemaVersions> doMigration = null);
    }
}
