/*
 * Defines the contracts for opening Couchbase Lite databases and building map views over a master
 * database, along with the callbacks those views use. CreateView takes a MapFunction, which
 * receives each model, its former state and a CBLMapView operator. ICBLLocationConfig gives a root
 * path and separate database configurations for data and for indexes, and ICBLNameConfig names the
 * directories and backup extension.
 */
using System.Collections.Generic;
using Couchbase.Lite;
using Couchbase.Lite.Logging;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public delegate void MapFunction(dynamic model, dynamic former, CBLMapView.IOperator ope);

public delegate void PreprocFunction(CBLMapView.IPreprocOperator ope, string docId);

public interface ICBLFactory
{
    Database OpenDB(string name, DatabaseConfiguration config, bool createOnNotExists = true);
    CBLDatabase GetDB(string name, DatabaseConfiguration config);
    CBLDatabase GetViewDB(CBLDatabase masterDB, string viewName, ICBLLocationConfig config);
    CBLMapView CreateView(CBLDatabase masterDB, string viewName, ICBLLocationConfig config, CBLMapView.Option option,
        string revision, IList<CBLDBIndexConfig> indexes, MapFunction mapAction);
}

public interface ICBLLocationConfig
{
    string RootDirPath { get; }

    DatabaseConfiguration GetDatabaseConfiguration();
    DatabaseConfiguration GetDatabaseConfigurationForIndex();
}

public interface ICBLNameConfig
{
    public string DataDirName { get; }
    public string BackupExt { get; }

    public string DbDirName { get; }
    public string IndexDirName { get; }
    public string LogDirName { get; }
}
