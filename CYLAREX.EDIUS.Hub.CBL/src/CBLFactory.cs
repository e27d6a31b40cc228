/*
 * Opens Couchbase Lite databases, wraps them in CBLDatabase and builds map views stored in
 * separate databases. CreateView calls GetViewDB, which calls GetDB, which calls OpenDB; the new
 * view is then registered on its master database.
 */
using System.Collections.Generic;
using Couchbase.Lite;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLFactory : ICBLFactory
    {
        private ILoggerFactory loggerFactory;
        private ILogger<CBLFactory> logger;

        public CBLFactory(ILoggerFactory loggerFactory)
        {
            this.loggerFactory = loggerFactory;
            this.logger = loggerFactory.CreateLogger<CBLFactory>();
        }

        /// <summary>
        /// With createOnNotExists false, a missing database gives null instead of being created, so
        /// callers must check for null; GetDB always passes true.
        /// </summary>
        public Database OpenDB(string name, DatabaseConfiguration config, bool createOnNotExists)
        {
            if (!createOnNotExists)
            {
                if (!Database.Exists(name, config.Directory))
                {
                    return null;
                }
            }

            var db = Utility.OpenDatabase(name, config);
            logger.LogInformation("CBL Database: " + db.Path);
            return db;
        }

        public CBLDatabase GetDB(string name, DatabaseConfiguration config)
        {
            var db = OpenDB(name, config, true);
            return new CBLDatabase(loggerFactory.CreateLogger<CBLDatabase>(), db);
        }

        public CBLDatabase GetViewDB(CBLDatabase masterDB, string viewName, ICBLLocationConfig config)
        {
            var indexConf = config.GetDatabaseConfigurationForIndex();
            // The view database is named after its master, for example "hub-byDate-view", and is
            // placed in the index folder.
            var db = GetDB(masterDB.GetViewDBName(viewName), indexConf);
            return db;
        }

        public CBLMapView CreateView(CBLDatabase masterDB, string viewName, ICBLLocationConfig config,
            CBLMapView.Option option, string revision, IList<CBLDBIndexConfig> indexes, MapFunction mapAction)
        {
            var viewDB = GetViewDB(masterDB, viewName, config);
            var view = new CBLMapView(loggerFactory.CreateLogger<CBLMapView>(), viewDB, viewName, option, revision, indexes, mapAction);
            masterDB.AddView(view);
            return view;
        }
    }
}
