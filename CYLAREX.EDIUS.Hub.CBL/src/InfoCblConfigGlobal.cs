/*
 * Declares the contracts and callbacks for Couchbase Lite replication, batched document writes,
 * conflicts, schema versions and data migration. A replicator factory builds an ICBLReplicator
 * from a CBLDatabase and a CBLReplicatorConfig. The replication delegates receive pushed document
 * IDs, pulled former and new models, and a filter's direction, document and deletion flag.
 * ICBLBatchContext pairs save, delete and purge calls with former models and optional callbacks.
 */
using System;
using System.Collections.Generic;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public delegate void CBLReplicatorConfigOnDocumentPushed(string docId, bool deleted);

public delegate void CBLReplicatorConfigOnDocumentPulled(dynamic formerModel, dynamic model, bool isLastChange);

/// <summary>
/// Returns one bool per document. isPush separates outbound from inbound traffic, and toBeDeleted
/// flags a deletion.
/// </summary>
public delegate bool CBLReplicatorConfigFilter(bool isPush, Document doc, bool toBeDeleted);

public interface ICBLSchemaConfig
{
    DBSchemaVersions Versions { get; }

    DBSchemaVersions[] NoBackupVersions { get; }

    (int breakingVer, DBSchemaVersions taken)[] TakeoverBreakingVersionSet { get; }
}

public interface ICBLConverterFactory
{
    dynamic GetConverter(Type type);
}

public interface ICBLReplicatorFactory
{
    ICBLReplicator CreateReplicator(CBLDatabase db, CBLReplicatorConfig config);
}

public interface ICBLReplicator : IDisposable
{
    public CBLReplicatorStatus Status { get; }

    public bool ResetCheckpoint { get; }
    public bool Continuous { get; }

    string HostName { get; }

    public bool NotifyEnabled { get; set; }

    void Start();

    void Stop();
}

public interface ICBLBatchContext
{
    /// <summary>
    /// Takes all pending updates together as a list of (DocId, Document, Model) tuples rather than
    /// one document per call.
    /// </summary>
    void PreprocessToBatch(IList<(string DocId, Document Document, dynamic Model)> toBeUpdated);
    void Save(MutableDocument document, dynamic formerModel, dynamic model, Action<MutableDocument> onSaved, dynamic context = null);
    void Delete(Document document, dynamic formerModel, Action<Document> onDeleted = null, dynamic context = null);
    void Purge(Document document, dynamic formerModel, Action<Document> onDeleted, dynamic context = null);
    IDisposable CreateSaveContext(string docId, dynamic model, dynamic formerModel);
    IDisposable CreateDeleteContext(string docId);
}

public interface ICBLConflict
{
    string DocumentID { get; }
    Document LocalDocument { get; }
    Document RemoteDocument { get; }

    void Log(string message);
}

public interface ICBLDBDataMigration : IDBDataMigration
{
    CBLDBDataMigrationContext Context { get; set; }
    DBSchemaVersions GetSchemaVersions();
}
