/*
 * Keeps one queue-job repository per queue name, each opened through the factory on a database
 * under its own directory below the root path, and disposes them all when the host reports
 * ApplicationStopped. CreateRepository builds per-queue settings, opens the database, installs a
 * document-to-QueueJob converter and a view whose map step flattens each job into a view document,
 * then adds the repository to a shared list. GetRepositoryService looks repositories up by name,
 * and RemoveRepository deletes the view database and the queue database before dropping the list
 * entry. Those three methods touch the list only while holding a single-slot semaphore through
 * ScopeLock, so they run one at a time.
 */
using Couchbase.Lite;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>CBLを利用したリポジトリプロバイダクラス</summary>
    public class CBLRepositoryProvider : IRepositoryProvider
    {
        protected readonly ILogger<CBLRepositoryProvider> _logger;
        /// <summary>
        /// Holds the registration of InternalDispose on ApplicationStopped, made in the
        /// constructor.
        /// </summary>
        protected CancellationTokenRegistration _onStoppedRegist;
        protected ICBLFactory _factory;
        protected ICBLLocationConfig _locCfg;
        protected IDateTimeService _dateTimeService;
        protected readonly IOptions<CouchbaseLiteSettings> _cblSettingsOpt;
        protected readonly IOptions<CBLInternalConfig> _internalCfgOpt;
        /// <summary>
        /// Holds at most one entry per queue name, because CreateRepository returns early for a
        /// name already present.
        /// </summary>
        protected List<IQueueJobRepository> _repos = new List<IQueueJobRepository>();
        /// <summary>
        /// The initial count of 1 makes ScopeLock a mutex; SemaphoreSlim is not reentrant, so a
        /// method that holds the lock must not call another method here that takes it, or it blocks
        /// forever.
        /// </summary>
        protected SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        /// <summary>構築処理</summary>
        /// <param name="logger">ロガーインスタンス</param>
        /// <param name="appLifetime">アプリケーションの寿命制御インスタンス</param>
        /// <param name="factory">CBLインスタンスファクトリ</param>
        /// <param name="locCfg">CBL 配置情報インスタンス</param>
        /// <param name="datetimeService">DateTimeサービス</param>
        /// <param name="cblSettingsOpt">CBL設定情報インスタンス</param>
        /// <param name="internalCfgOpt">CBL内部情報インスタンス</param>
        public CBLRepositoryProvider(
            ILogger<CBLRepositoryProvider> logger,
            IHostApplicationLifetime appLifetime,
            ICBLFactory factory,
            ICBLLocationConfig locCfg,
            IDateTimeService datetimeService,
            IOptions<CouchbaseLiteSettings> cblSettingsOpt,
            IOptions<CBLInternalConfig> internalCfgOpt)
        {
            this._logger = logger;
            // The host calls InternalDispose once it has signalled that the application stopped.
            this._onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
            this._factory = factory;
            this._locCfg = locCfg;
            this._dateTimeService = datetimeService;
            this._cblSettingsOpt = cblSettingsOpt;
            this._internalCfgOpt = internalCfgOpt;
        }

        /// <summary>アプリケーション停止時の終了処理</summary>
        void InternalDispose()
        {
            // Disposes each repository in list order; the list itself keeps its entries.
            _repos?.ForEach(x =>
            {
                x.Dispose();
            });
        }

        /// <summary>
        /// For example, baseDir "/data" and queue "q1" give "/data/&lt;QueueDataDirName&gt;/q1", so
        /// each queue gets its own folder.
        /// </summary>
        private string GetDBLocation(string baseDir, string queueName)
        {
            return Path.Combine(
                baseDir,
                DBSchemaVersionDefinition.QueueService.QueueDataDirName,
                queueName);
        }

        /// <summary>
        /// Copies log level, message count and index-reset flag from the app-wide settings but
        /// replaces DBLocation with the per-queue folder under _locCfg.RootDirPath.
        /// </summary>
        private CouchbaseLiteSettings ArrangeQueueJobCBLSettings(string queueName, CouchbaseLiteSettings cblsettings)
        {
            return new CouchbaseLiteSettings()
            {
                DBLocation = GetDBLocation(_locCfg.RootDirPath, queueName),
                DBLogLevel = cblsettings.DBLogLevel,
                MaxMessageCount = cblsettings.MaxMessageCount,
                ResetViewIndex = cblsettings.ResetViewIndex,
            };
        }

        /// <summary>
        /// Returns a new instance carrying the three internal values, so the per-queue location
        /// config gets its own options object rather than the app-wide one.
        /// </summary>
        private CBLInternalConfig ArrangeQueueJobCBLInternalConfig(CBLInternalConfig internalcfg)
        {
            return new CBLInternalConfig()
            {
                NoBackupVersions = internalcfg.NoBackupVersions,
                ServiceDataDirName = internalcfg.ServiceDataDirName,
                Versions = internalcfg.Versions
            };
        }

        /// <summary>[inherit]</summary>
        public void CreateRepository(Queue queue)
        {
            // The lock spans the whole creation, so two concurrent calls for the same name cannot
            // both pass the Exists check and add two repositories.
            using (new ScopeLock(_semaphore))
            {
                //既に作成されていたら何もしない
                if (_repos.Exists(x => x.GetQueueName() == queue.name))
                {
                    // A duplicate name returns silently; the existing repository and its schemas
                    // stay in place even if the passed queue differs.
                    return;
                }

                //キュー名でAPI設定情報から一時的にCBL設定情報とCBL内部情報を作成
                var tmpSettings = ArrangeQueueJobCBLSettings(queue.name, _cblSettingsOpt.Value);
                var tmpQueueJobInternals = ArrangeQueueJobCBLInternalConfig(_internalCfgOpt.Value);

                // Combines the V3 naming rules with the per-queue options; this config supplies
                // the database configuration and is also passed on to the view.
                CBLLocationConfig locCfg = new CBLLocationConfig(
                    new CBLNameConfigV3(),
                    Options.Create(tmpSettings),
                    Options.Create(tmpQueueJobInternals));

                //CBLインスタンスを作成する
                CBLDatabase db = _factory.GetDB(queue.name, locCfg.GetDatabaseConfiguration());


                CBLDBIndexConfig[] indexDefs = {
                    
                };
                var errlist = db.CreateIndexes("rev1", indexDefs);

                //ビュー作成
                CreateView(db, locCfg, queue);

                //API開始時のビュー検索できない対策 20201026
                db.RecoverView();

                //一時的なリポジトリを作る
                var repo = new QueueJobRepository(
                    _logger,
                    db,
                    _dateTimeService,
                    queue.name,
                    queue.schemas);


                //リポジトリに登録
                _repos.Add(repo);
            }

        }

        /// <summary>
        /// Sets the converter on db before creating the view; the view's map callback only acts on
        /// QueueJob objects and saves one view document per job.
        /// </summary>
        private void CreateView(CBLDatabase db, ICBLLocationConfig locCfg, Queue queue)
        {
            //ドキュメント->オブジェクト変換処理（QueueJob専用）
            db.ConvertToModel = doc =>
            {
                // Any conversion failure becomes null instead of an exception, so documents that
                // are not QueueJobs are passed over.
                try
                {
                    return doc.CBLDocToModel<QueueJob>();
                }
                catch
                {
                    //QueueJob以外ならnullを返す
                    return null;
                }
            };

            // Builds index keys from the schema: an indexed top-level entry gives its key, an
            // indexed child gives "parent/child"; e.g. indexed "meta" with indexed child "size"
            // yields "meta" and "meta/size".
            List<CBLDBIndexConfig> indexes = new List<CBLDBIndexConfig>();
            foreach (var sa in queue.schemas)
            {
                if (sa.indexing == true)
                {
                    indexes.Add(new CBLDBIndexConfig()
                    {
                        keys = [sa.key]
                    });
                }

                // Children are not examined when there are none or the entry is STRUCT, so STRUCT
                // children never get indexes even if flagged.
                if (sa.properties == null || sa.properties.Any() == false || sa.type == QueueJobDataType.STRUCT)
                {
                    continue;
                }

                foreach (var sab in sa.properties)
                {

                    if (sab.indexing == true)
                    {
                        indexes.Add(new CBLDBIndexConfig()
                        {
                            keys = [sa.key + "/" + sab.key]
                        });
                    }

                }
            }

            //ビュー作成
            var _view = _factory.CreateView(
                db,
                queue.name,
                locCfg,
                CBLMapView.Option.None,
                queue.schemaVersion.ToString(),
                indexes,
                (o, _, viewOpe) =>
                {
                    // Objects that are not QueueJob produce no view document.
                    var job = o as QueueJob;
                    if (job != null)
                    {
                        // The view document takes the job's id as its document id.
                        using var muDoc = new MutableDocument(job.id);
                        //キュー名テーブルはQueueJobの形だけど、何でも入る形。（stringdict, boolean, Json, etc...)。
                        MakeViewDocument<QueueJob>(muDoc, "", job, queue.schemas);
                        // Set after the properties are written, this tags the view document with
                        // the queue name.
                        muDoc.SetString("_type", queue.name);
                        viewOpe.Save(muDoc);
                    }
                });
        }

        /// <summary>
        /// Reflects over the public properties of T, not of obj's runtime type, and writes strings,
        /// QueueJobState, Fraction and dates under prefix+name; properties of other types are not
        /// written. A JsonElement? property named contents is flattened two levels deep: scalars
        /// become "contents/key" and members of a nested object become "contents/key0/key"; arrays,
        /// nulls and deeper objects are dropped.
        /// </summary>
        private MutableDocument MakeViewDocument<T>(MutableDocument muDoc, string prefix, object obj, List<QueueSchema> schemas)
        {
            Type type = typeof(T);
            foreach (var prop in type.GetProperties())
            {
                // Properties read through reflection normally have a declaring type; any without
                // one are skipped.
                if (prop.DeclaringType == null)
                {
                    continue;
                }
                // A null string writes nothing, so the field is absent rather than stored as null.
                if (prop.PropertyType == typeof(string))
                {
                    var value = prop.GetValue(obj) as string;
                    if (value != null)
                    {
                        muDoc.StoreAndIndex($"{prefix}{prop.Name}", value);
                    }
                }
                else if (prop.PropertyType == typeof(QueueJobState))
                {
                    var value = prop.GetValue(obj);
                    if (value is QueueJobState state)
                    {
                        muDoc.SetOrRemoveEnum($"{prefix}{prop.Name}", state);
                    }
                }
                else if (prop.PropertyType == typeof(Fraction))
                {
                    var value = prop.GetValue(obj) as Fraction;
                    if (value != null)
                    {
                        muDoc.StoreAndIndex($"{prefix}{prop.Name}", value);
                    }
                }
                else if (prop.PropertyType == typeof(DateTime))
                {
                    var value = prop.GetValue(obj);
                    if (value is DateTime dateTime)
                    {
                        // new DateTimeOffset(DateTime) follows Kind: Utc gives offset zero, while
                        // Local and Unspecified take the machine's local offset.
                        muDoc.SetDate($"{prefix}{prop.Name}", new DateTimeOffset(dateTime));
                    }
                }
                else if (prop.PropertyType == typeof(DateTime?))
                {
                    // GetValue boxes an empty DateTime? as null, so only a present value is
                    // unboxed and stored.
                    var value = prop.GetValue(obj);
                    if (value != null)
                    {
                        muDoc.SetDate($"{prefix}{prop.Name}", new DateTimeOffset((DateTime)value));
                    }
                }
                else if (prop.PropertyType == typeof(JsonElement?) && prop.Name.Equals("contents", StringComparison.OrdinalIgnoreCase))
                {
                    // Reached only for a JsonElement? property whose name equals "contents" in any
                    // casing.
                    var value = prop.GetValue(obj);
                    if (value != null)
                    {
                        JsonElement json = (JsonElement)value;
                        // EnumerateObject throws InvalidOperationException when contents is not a
                        // JSON object, e.g. an array or a number.
                        foreach (JsonProperty prjson in json.EnumerateObject())
                        {
                            if (prjson.Value.ValueKind == JsonValueKind.String)
                            {
                                string key = prjson.Name;
                                string sValue = prjson.Value.GetString() ?? ""; //JsonValueKind.Stringだからからnullはないはず 
                                muDoc.StoreAndIndex($"{prefix}{prop.Name}/{key}", sValue);
                            }
                            else if (prjson.Value.ValueKind == JsonValueKind.Number)
                            {
                                string key = prjson.Name;
                                // The schema type is looked up by the bare key; e.g. {"count": 3}
                                // uses the type of schema "count", and an unknown key falls back
                                // to INT.
                                var type0 = GetDataType(schemas, key) ?? QueueJobDataType.INT;
                                SetNumber(muDoc, type0, $"{prefix}{prop.Name}/{key}", prjson.Value);
                            }
                            else if (prjson.Value.ValueKind == JsonValueKind.True || prjson.Value.ValueKind == JsonValueKind.False)
                            {
                                string key = prjson.Name;
                                bool v = prjson.Value.GetBoolean();
                                muDoc.SetBoolean($"{prefix}{prop.Name}/{key}", v);
                            }
                            else if (prjson.Value.ValueKind == JsonValueKind.Object)
                            {
                                string key0 = prjson.Name;
                                // Only one nested level is read; arrays and objects inside this
                                // object produce no fields.
                                foreach (JsonProperty prjson2 in prjson.Value.EnumerateObject())
                                {
                                    if (prjson2.Value.ValueKind == JsonValueKind.String)
                                    {
                                        string key = prjson2.Name;
                                        string sValue = prjson2.Value.GetString() ?? ""; //JsonValueKind.Stringだからからnullはないはず 
                                        muDoc.StoreAndIndex($"{prefix}{prop.Name}/{key0}/{key}", sValue);
                                    }
                                    else if (prjson2.Value.ValueKind == JsonValueKind.Number)
                                    {
                                        string key = prjson2.Name;
                                        // Looks up "key0.key", i.e. the child key of schema key0;
                                        // e.g. {"meta": {"size": 5}} checks child "size" of schema
                                        // "meta".
                                        var type0 = GetDataType(schemas, $"{key0}.{key}") ?? QueueJobDataType.INT;
                                        SetNumber(muDoc, type0, $"{prefix}{prop.Name}/{key0}/{key}", prjson2.Value);
                                    }
                                    else if (prjson2.Value.ValueKind == JsonValueKind.True || prjson2.Value.ValueKind == JsonValueKind.False)
                                    {
                                        string key = prjson2.Name;
                                        bool v = prjson2.Value.GetBoolean();
                                        muDoc.SetBoolean($"{prefix}{prop.Name}/{key0}/{key}", v);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return muDoc;
        }

        private void SetNumber(MutableDocument muDoc, QueueJobDataType type, string key, JsonElement jsonValue)
        {
            switch (type)
            {
                // NULL, FLOAT and unlisted types write nothing, so the number is absent from the
                // view document.
                case QueueJobDataType.NULL:
                    break;
                case QueueJobDataType.INT:
                    {
                        // GetInt32 throws FormatException for values such as 2.5 or 3000000000,
                        // and the exception leaves the view's map callback.
                        var v = (int)jsonValue.GetInt32();
                        muDoc.SetInt(key, v);
                    }
                    break;
                case QueueJobDataType.UINT:
                    {
                        // Every uint, up to 4294967295, fits in a long, so it is stored with
                        // SetLong.
                        var v = (uint)jsonValue.GetUInt32();
                        muDoc.SetLong(key, v);
                    }
                    break;
                case QueueJobDataType.LONG:
                    {
                        var v = (long)jsonValue.GetInt64();
                        muDoc.SetLong(key, v);
                    }
                    break;
                case QueueJobDataType.ULONG:
                    {
                        var v = (ulong)jsonValue.GetUInt64();
                        // A ulong above long.MaxValue cannot go through SetLong, so the unsigned
                        // value is handed to StoreAndIndex instead.
                        muDoc.StoreAndIndex($"{key}", v);
                    }
                    break;
                case QueueJobDataType.FLOAT:
                    break;
                case QueueJobDataType.DOUBLE:
                    {
                        var v = (double)jsonValue.GetDouble();
                        muDoc.SetDouble(key, v);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The key is split on '.', and only parts 0 and 1 are matched: part 0 against a schema
        /// key, part 1 against one of its properties. A key with no matching schema returns null,
        /// and the caller then falls back to INT.
        /// </summary>
        private QueueJobDataType? GetDataType(List<QueueSchema> schemas, string key)
        {
            // Split always returns at least one part; e.g. "meta.size" gives ["meta", "size"],
            // while "count" gives ["count"].
            var subKeys = key.Split(".");//キーは最もシンプルな形

            QueueSchema? sc = null;
            if (subKeys.Length >= 1)
            {
                sc = schemas.FirstOrDefault(x => x.key == subKeys[0]);
                if (subKeys.Length >= 2)
                {
                    // When the parent exists but has no matching child, sc becomes null instead of
                    // keeping the parent's type; e.g. "meta.unknown" returns null and the caller
                    // uses INT.
                    sc = sc?.properties?.FirstOrDefault(x => x.key == subKeys[1]);
                }
            }
            return sc?.type;
        }

        /// <summary>[inherit]</summary>
        public IQueueJobRepository? GetRepositoryService(string queueName)
        {
            using (new ScopeLock(_semaphore))
            {
                // Returns null when no repository has the given name.
                return _repos.FirstOrDefault(x => x.GetQueueName() == queueName);
            }
        }

        /// <summary>[inherit]</summary>
        public void RemoveRepository(string queueName)
        {
            using (new ScopeLock(_semaphore))
            {
                //リポジトリを探して、削除
                var repo = _repos.First(x => x.GetQueueName().Equals(queueName)); //既に削除されているなら、例外を投げる
                // Only repositories that implement IDBProvider have their view database and queue
                // database deleted; any other kind is just removed from the list.
                if (repo is IDBProvider iDBProvider)
                {
                    var db = iDBProvider.GetDB();
                    // A repository with no database skips the deletion step but is still removed
                    // from the list below.
                    if (db != null)
                    {
                        //テーブルビューごと削除
                        db.GetView(queueName).DB.Delete();
                        //dbを削除
                        db.Delete();
                    }
                }

                //リストから削除
                _repos.RemoveAll(x => x.GetQueueName().Equals(queueName));
            }
        }

        /// <summary>排他処理スコープロック</summary>
        private class ScopeLock : IDisposable
        {
            private SemaphoreSlim _semaphore;

            /// <summary>コンストラクタ</summary>
            /// <param name="semaphore">Semaphoreインスタンス</param>
            public ScopeLock(SemaphoreSlim semaphore)
            {
                _semaphore = semaphore;
                // Blocks with no timeout until the slot is free; creating this in a using
                // statement makes Dispose release it even when the body throws.
                _semaphore.Wait();
            }

            /// <summary>解放処理</summary>
            public void Dispose()
            {
                // Returns the single slot so the next waiting caller can proceed.
                _semaphore?.Release();
            }
        }
    }
}
