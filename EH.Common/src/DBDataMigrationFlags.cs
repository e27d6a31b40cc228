/*
 * Bit flags for a data migration run; None sets no flag.
 */
using System;

namespace CYLAREX.EDIUS.Hub
{
    [Flags]
    public enum DBDataMigrationFlags
    {
        None = 0,
        DontMigrateWhenUpgradeMigrationVersion = 1,
    }
}
