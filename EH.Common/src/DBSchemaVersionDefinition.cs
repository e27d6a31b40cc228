/*
 * Fixed schema version data for each store, read through static properties: the current data
 * versions, a NoBackupVerions list, and TakeoverVersions tuples where a store defines them. Every
 * property is expression-bodied, so each read builds a new DBSchemaVersions or a new array.
 * Callers may change a returned array without affecting later reads, and two reads never return
 * the same reference.
 */
namespace CYLAREX.EDIUS.Hub
{
    // Usage: CYLAREX.EDIUS.Hub.DBSchemaVersionDefinition.XXX
    public static class DBSchemaVersionDefinition
    {
        public static class AssetStore
        {
            public static DBSchemaVersions CurrentDataVersions => new DBSchemaVersions(3, 1, 2);

            public static DBSchemaVersions[] NoBackupVerions => new DBSchemaVersions[]
            {
                new DBSchemaVersions(1, 1, 2),
                new DBSchemaVersions(1, 1, 3),
                new DBSchemaVersions(1, 1, 4),
                new DBSchemaVersions(1, 1, 5),
                new DBSchemaVersions(1, 1, 6),
                new DBSchemaVersions(1, 1, 7),
                new DBSchemaVersions(1, 1, 20),
                new DBSchemaVersions(1, 1, 21),
                new DBSchemaVersions(1, 1, 22),
                new DBSchemaVersions(1, 1, 23),
                new DBSchemaVersions(1, 1, 24),
                new DBSchemaVersions(2, 1, 1),
            };
            /// <summary>
            /// This is null rather than an empty array, so readers must check for null before
            /// iterating.
            /// </summary>
            public static (int ver, DBSchemaVersions vers)[] TakeoverVersions => null;
        }

        public static class ConfigStore
        {
            public static DBSchemaVersions CurrentDataVersions => new DBSchemaVersions(3, 1, 2);

            public static DBSchemaVersions[] NoBackupVerions => new DBSchemaVersions[]
            {
                new DBSchemaVersions(1, 2, 1),
            };
            /// <summary>
            /// A single entry that pairs 2 with versions (3, 1, 1), which differ from
            /// CurrentDataVersions only in the last number.
            /// </summary>
            public static (int ver, DBSchemaVersions vers)[] TakeoverVersions => new[]
            {
                (2, new DBSchemaVersions(3, 1, 1))
            };
        }

        public static class RenderService
        {
            public static DBSchemaVersions CurrentDataVersions => new DBSchemaVersions(3, 0, 3);

            public static DBSchemaVersions[] NoBackupVerions => new DBSchemaVersions[]
            {
                new DBSchemaVersions(1, 0, 0),
                new DBSchemaVersions(2, 0, 0),
                new DBSchemaVersions(3, 0, 0),
            };

            public static (int ver, DBSchemaVersions vers)[] TakeoverVersions => null;
        }

        public static class IdentityService
        {
            public static DBSchemaVersions CurrentDataVersions => new DBSchemaVersions(1, 1, 2);
            /// <summary>
            /// An empty array, not null, unlike TakeoverVersions below.
            /// </summary>
            public static DBSchemaVersions[] NoBackupVerions => new DBSchemaVersions[0];
        
            public static (int ver, DBSchemaVersions vers)[] TakeoverVersions => null;
        }

        public static class QueueService
        {
            public static DBSchemaVersions CurrentDataVersions => new DBSchemaVersions(1, 0, 1);
            /// <summary>
            /// Spelled NoBackupVersions here, while the other stores expose NoBackupVerions, so
            /// code that reaches these by name must use each spelling.
            /// </summary>
            public static DBSchemaVersions[] NoBackupVersions => new DBSchemaVersions[0];

            /// <summary>
            /// A directory name rather than version data; MessageService below likewise holds only
            /// a directory name.
            /// </summary>
            public static string QueueDataDirName => @"queues2";
        }

        public static class MessageService
        {
            public static string DataDirName => @"channels";
        }
    }
}
