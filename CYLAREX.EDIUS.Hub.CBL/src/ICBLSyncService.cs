/*
 * Extends ISyncService into a disposable contract that is set up through Initialize with a local
 * database, a sync document ID prefix and a target database name.
 */
using System;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Couchbase.Lite;
using System.Collections.Concurrent;
using CYLAREX.EDIUS.Hub.N1ql;
using System.Linq.Expressions;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public interface ICBLSyncService : ISyncService, IDisposable
    {
        void Initialize(CBLDatabase localDB, string syncDocIdPrefix, string targetDbName);
        string RemoteSyncConfigDocId { get; }
    }
}
