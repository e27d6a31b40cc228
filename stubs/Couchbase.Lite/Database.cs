// Replacement for Couchbase Lite written for this tree (the package is not served): databases,
// the default collection, batches and change listeners. Each database is a SQLite file
// <Directory>/<name>.cblite2/db.sqlite3 (Microsoft.Data.Sqlite) holding one row per document
// (id, sequence, revision id, deleted flag, JSON body); blobs live under <name>.cblite2/Attachments/.
using System.Security.Cryptography;
using System.Text;
using Couchbase.Lite.Logging;
using Couchbase.Lite.Query;
using Microsoft.Data.Sqlite;

namespace Couchbase.Lite
{
    public enum ConcurrencyControl
    {
        LastWriteWins,
        FailOnConflict,
    }

    public sealed class DatabaseConfiguration
    {
        public DatabaseConfiguration() { }

        internal DatabaseConfiguration(DatabaseConfiguration other)
        {
            Directory = other.Directory;
        }

        public string Directory { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "CouchbaseLite");
    }

    public sealed class ListenerToken
    {
        internal ListenerToken(Delegate handler) { Handler = handler; }
        internal Delegate Handler { get; }
    }

    public sealed class DatabaseChangedEventArgs : EventArgs
    {
        internal DatabaseChangedEventArgs(Database database, IReadOnlyList<string> documentIDs)
        {
            Database = database;
            DocumentIDs = documentIDs;
        }

        public Database Database { get; }
        public IReadOnlyList<string> DocumentIDs { get; }
    }

    public sealed class CollectionChangedEventArgs : EventArgs
    {
        internal CollectionChangedEventArgs(Collection collection, IReadOnlyList<string> documentIDs)
        {
            Collection = collection;
            DocumentIDs = documentIDs;
        }

        public Collection Collection { get; }
        public IReadOnlyList<string> DocumentIDs { get; }
    }

    /// <summary>One document row as read from SQLite.</summary>
    internal sealed record DocRow(string Id, long Sequence, string RevId, bool Deleted, string Body);

    /// <summary>
    /// The open SQLite file, shared by every Database instance on the same path so that batches
    /// nest and change notices reach all of them.
    /// </summary>
    internal sealed class Store
    {
        private static readonly Dictionary<string, Store> open = new(StringComparer.Ordinal);

        public readonly object Lock = new();
        public SqliteConnection Connection { get; }
        public string FilePath { get; }
        public int Depth;
        public readonly List<string> Pending = new();
        public event Action<IReadOnlyList<string>>? Changed;
        private int refs;

        private Store(string file)
        {
            FilePath = file;
            Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 60 }.ToString());
            Connection.Open();
            Exec("PRAGMA journal_mode=WAL");
            Exec("CREATE TABLE IF NOT EXISTS docs (id TEXT PRIMARY KEY, seq INTEGER NOT NULL, revid TEXT NOT NULL, deleted INTEGER NOT NULL, body TEXT NOT NULL)");
            Exec("CREATE TABLE IF NOT EXISTS info (key TEXT PRIMARY KEY, value)");
            Exec("CREATE TABLE IF NOT EXISTS indexes (name TEXT PRIMARY KEY, kind TEXT NOT NULL, items TEXT NOT NULL)");
        }

        public static Store Acquire(string file)
        {
            lock (open)
            {
                if (!open.TryGetValue(file, out var store))
                {
                    store = new Store(file);
                    open[file] = store;
                }
                store.refs++;
                return store;
            }
        }

        public void Release()
        {
            lock (open)
            {
                if (--refs > 0) return;
                open.Remove(FilePath);
                lock (Lock)
                {
                    Connection.Close();
                    Connection.Dispose();
                }
                SqliteConnection.ClearAllPools();
            }
        }

        public int Exec(string sql, params (string name, object? value)[] args)
        {
            using var cmd = Command(sql, args);
            return cmd.ExecuteNonQuery();
        }

        public SqliteCommand Command(string sql, params (string name, object? value)[] args)
        {
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return cmd;
        }

        /// <summary>Runs the action as a transaction (or a savepoint inside one); an exception rolls it back.</summary>
        public void InBatch(Action action)
        {
            List<string>? toNotify = null;
            lock (Lock)
            {
                var level = Depth++;
                var mark = Pending.Count;
                Exec(level == 0 ? "BEGIN IMMEDIATE" : $"SAVEPOINT sp{level}");
                try
                {
                    action();
                }
                catch
                {
                    if (level == 0) Exec("ROLLBACK");
                    else
                    {
                        Exec($"ROLLBACK TO sp{level}");
                        Exec($"RELEASE sp{level}");
                    }
                    Pending.RemoveRange(mark, Pending.Count - mark);
                    Depth--;
                    throw;
                }
                Exec(level == 0 ? "COMMIT" : $"RELEASE sp{level}");
                Depth--;
                if (level == 0 && Pending.Count > 0)
                {
                    toNotify = Pending.Distinct().ToList();
                    Pending.Clear();
                }
            }
            if (toNotify != null)
            {
                var handlers = Changed;
                if (handlers != null) ThreadPool.QueueUserWorkItem(_ => handlers(toNotify));
            }
        }

        public long NextSequence()
        {
            using var cmd = Command("SELECT value FROM info WHERE key = 'lastSequence'");
            var last = cmd.ExecuteScalar() is long l ? l : 0;
            Exec("INSERT OR REPLACE INTO info (key, value) VALUES ('lastSequence', $v)", ("$v", last + 1));
            return last + 1;
        }

        public DocRow? Read(string id)
        {
            using var cmd = Command("SELECT id, seq, revid, deleted, body FROM docs WHERE id = $id", ("$id", id));
            using var r = cmd.ExecuteReader();
            return r.Read() ? new DocRow(r.GetString(0), r.GetInt64(1), r.GetString(2), r.GetInt64(3) != 0, r.GetString(4)) : null;
        }

        public List<DocRow> ReadAll(bool includeDeleted)
        {
            var rows = new List<DocRow>();
            using var cmd = Command(includeDeleted ? "SELECT id, seq, revid, deleted, body FROM docs ORDER BY seq"
                : "SELECT id, seq, revid, deleted, body FROM docs WHERE deleted = 0 ORDER BY seq");
            using var r = cmd.ExecuteReader();
            while (r.Read()) rows.Add(new DocRow(r.GetString(0), r.GetInt64(1), r.GetString(2), r.GetInt64(3) != 0, r.GetString(4)));
            return rows;
        }
    }

    public sealed class Database : IDisposable
    {
        private Store? store;
        private Collection? defaultCollection;
        private readonly List<ListenerToken> listeners = new();

        public Database(string name, DatabaseConfiguration? configuration = null)
        {
            Name = name;
            Config = configuration == null ? new DatabaseConfiguration() : new DatabaseConfiguration(configuration);
            Path = System.IO.Path.Combine(Config.Directory, name + ".cblite2") + System.IO.Path.DirectorySeparatorChar;
            System.IO.Directory.CreateDirectory(Path);
            store = Store.Acquire(System.IO.Path.GetFullPath(System.IO.Path.Combine(Path, "db.sqlite3")));
            store.Changed += OnStoreChanged;
        }

        /// <summary>The process-wide log settings.</summary>
        public static Log Log { get; } = new();

        public string Name { get; }
        /// <summary>The database folder, ending with a directory separator.</summary>
        public string Path { get; }
        public DatabaseConfiguration Config { get; }

        internal Store Store => store ?? throw new InvalidOperationException($"Database {Name} is closed");

        public static bool Exists(string name, string? directory) =>
            File.Exists(System.IO.Path.Combine(directory ?? new DatabaseConfiguration().Directory, name + ".cblite2", "db.sqlite3"));

        public Collection GetDefaultCollection() => defaultCollection ??= new Collection(this, "_default");

        public void InBatch(Action action) => Store.InBatch(action);

        public IQuery CreateQuery(string queryExpression) => N1qlParser.Parse(this, queryExpression);

        public Document? GetDocument(string id) => GetDefaultCollection().GetDocument(id);

        public void Save(MutableDocument document) => GetDefaultCollection().Save(document);

        public ListenerToken AddChangeListener(EventHandler<DatabaseChangedEventArgs> handler)
        {
            var token = new ListenerToken(handler);
            lock (listeners) listeners.Add(token);
            return token;
        }

        public void RemoveChangeListener(ListenerToken token)
        {
            lock (listeners) listeners.Remove(token);
        }

        private void OnStoreChanged(IReadOnlyList<string> ids)
        {
            List<ListenerToken> copy;
            lock (listeners) copy = listeners.ToList();
            foreach (var t in copy) ((EventHandler<DatabaseChangedEventArgs>)t.Handler)(this, new DatabaseChangedEventArgs(this, ids));
            defaultCollection?.Notify(ids);
        }

        public void Close()
        {
            if (store == null) return;
            store.Changed -= OnStoreChanged;
            store.Release();
            store = null;
        }

        /// <summary>Closes the database and removes its folder.</summary>
        public void Delete()
        {
            Close();
            if (System.IO.Directory.Exists(Path)) System.IO.Directory.Delete(Path, true);
        }

        public void Dispose() => Close();
    }

    public sealed class Collection : IDisposable
    {
        private readonly List<ListenerToken> listeners = new();

        internal Collection(Database database, string name)
        {
            Database = database;
            Name = name;
        }

        public string Name { get; }
        public Database Database { get; }

        private Store Store => Database.Store;

        public Document? GetDocument(string id)
        {
            DocRow? row;
            lock (Store.Lock) row = Store.Read(id);
            if (row == null || row.Deleted) return null;
            return new Document(this, row.Id, row.RevId, (ulong)row.Sequence, Json.ParseObject(row.Body));
        }

        public void Save(MutableDocument document)
        {
            if (!Save(document, ConcurrencyControl.LastWriteWins)) throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.Conflict, "Conflict");
        }

        /// <summary>
        /// Saves a new revision. With FailOnConflict it fails (false) when the stored revision is not the one
        /// the document was read from; a new document may take the place of a deleted or purged one.
        /// </summary>
        public bool Save(MutableDocument document, ConcurrencyControl concurrencyControl) =>
            Write(document, concurrencyControl, false);

        /// <summary>Deletes the document, leaving a tombstone that queries skip unless they name Meta.IsDeleted.</summary>
        public bool Delete(Document document, ConcurrencyControl concurrencyControl) =>
            Write(document, concurrencyControl, true);

        private bool Write(Document document, ConcurrencyControl concurrencyControl, bool delete)
        {
            var ok = false;
            Store.InBatch(() =>
            {
                var current = Store.Read(document.Id);
                if (delete && (current == null || current.Deleted) && document.BaseRevisionID == null)
                    throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.NotFound, $"Document {document.Id} not found");
                if (concurrencyControl == ConcurrencyControl.FailOnConflict && current != null
                    && current.RevId != document.BaseRevisionID && !(current.Deleted && document.BaseRevisionID == null))
                    return;
                var body = delete ? "{}" : Json.Serialize(document.Content, Database.Path);
                var gen = current == null ? 1 : Generation(current.RevId) + 1;
                var revId = $"{gen}-{Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes((current?.RevId ?? "") + (delete ? "deleted" : "") + body)))}";
                var seq = Store.NextSequence();
                Store.Exec("INSERT OR REPLACE INTO docs (id, seq, revid, deleted, body) VALUES ($id, $seq, $rev, $del, $body)",
                    ("$id", document.Id), ("$seq", seq), ("$rev", revId), ("$del", delete ? 1 : 0), ("$body", body));
                Store.Pending.Add(document.Id);
                document.RevisionID = revId;
                document.BaseRevisionID = revId;
                document.Sequence = (ulong)seq;
                document.Collection = this;
                ok = true;
            });
            return ok;
        }

        private static long Generation(string revId) =>
            long.TryParse(revId.Split('-')[0], out var g) ? g : 0;

        /// <summary>Removes every trace of the document, tombstone included.</summary>
        public void Purge(string docId)
        {
            Store.InBatch(() =>
            {
                if (Store.Exec("DELETE FROM docs WHERE id = $id", ("$id", docId)) == 0)
                    throw new CouchbaseException(CouchbaseLiteErrorType.CouchbaseLite, CouchbaseException.NotFound, $"Document {docId} not found");
                Store.Pending.Add(docId);
            });
        }

        public void Purge(Document document) => Purge(document.Id);

        /// <summary>Records the index by name; queries scan the documents and need no index to run.</summary>
        public void CreateIndex(string name, IIndex index)
        {
            var def = (QueryIndex)index;
            Store.InBatch(() => Store.Exec("INSERT OR REPLACE INTO indexes (name, kind, items) VALUES ($n, $k, $i)",
                ("$n", name), ("$k", def.Kind), ("$i", string.Join("\n", def.Items))));
        }

        public void DeleteIndex(string name) =>
            Store.InBatch(() => Store.Exec("DELETE FROM indexes WHERE name = $n", ("$n", name)));

        public IList<string> GetIndexes() => ReadIndexes().Keys.ToList();

        internal Dictionary<string, (string kind, string[] items)> ReadIndexes()
        {
            var result = new Dictionary<string, (string, string[])>();
            lock (Store.Lock)
            {
                using var cmd = Store.Command("SELECT name, kind, items FROM indexes ORDER BY name");
                using var r = cmd.ExecuteReader();
                while (r.Read()) result[r.GetString(0)] = (r.GetString(1), r.GetString(2).Split('\n', StringSplitOptions.RemoveEmptyEntries));
            }
            return result;
        }

        internal List<DocRow> ReadRows(bool includeDeleted)
        {
            lock (Store.Lock) return Store.ReadAll(includeDeleted);
        }

        public ListenerToken AddChangeListener(EventHandler<CollectionChangedEventArgs> handler)
        {
            var token = new ListenerToken(handler);
            lock (listeners) listeners.Add(token);
            return token;
        }

        public void RemoveChangeListener(ListenerToken token)
        {
            lock (listeners) listeners.Remove(token);
        }

        internal void Notify(IReadOnlyList<string> ids)
        {
            List<ListenerToken> copy;
            lock (listeners) copy = listeners.ToList();
            foreach (var t in copy) ((EventHandler<CollectionChangedEventArgs>)t.Handler)(this, new CollectionChangedEventArgs(this, ids));
        }

        /// <summary>
        /// Does nothing in this stub, whereas the Couchbase Lite collection releases its native
        /// handle here.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Couchbase.Lite.Logging
{
    public enum LogLevel
    {
        Debug,
        Verbose,
        Info,
        Warning,
        Error,
        None,
    }

    public sealed class LogFileConfiguration(string directory)
    {
        public string Directory { get; } = directory;
    }

    /// <summary>The file log settings; this replacement keeps them and writes no log of its own.</summary>
    public sealed class FileLogger
    {
        public LogFileConfiguration? Config { get; set; }
        public LogLevel Level { get; set; } = LogLevel.None;
    }

    public sealed class Log
    {
        public FileLogger File { get; } = new();
    }
}

namespace Couchbase.Lite.Support
{
    /// <summary>
    /// Platform set-up. This replacement needs none (SQLite comes with Microsoft.Data.Sqlite); the
    /// namespace exists because the tree imports it.
    /// </summary>
    public static class NetDesktop
    {
    }
}
