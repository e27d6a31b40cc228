/*
 * Keeps one Couchbase Lite backed job repository per queue name, and creates, finds and removes
 * them under a single semaphore so only one caller uses the list at a time. Creating a repository
 * does several steps in order. It derives per-queue settings whose database folder is the root
 * directory, then the queue data folder, then the queue name. It opens the database through the
 * factory, registers a view whose map function flattens each QueueJob into a searchable document,
 * and recovers the view before storing the repository. Number fields inside a job's JSON contents
 * are typed from the queue's schemas. Held repositories are disposed when the host application
 * stops.
 */
#nullable enable
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.CBL.Search;
using CYLAREX.EDIUS.Hub.Models;
using Couchbase.Lite;
using Couchbase.Lite.Query;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    /// <summary>
    /// CBLRepositoryProvider class
    /// </summary>
    public class CBLRepositoryProvider : IRepositoryProvider
    {
        protected readonly ILogger<CBLRepositoryProvider> _logger;
        /// <summary>
        /// Handle of the ApplicationStopped registration made in the constructor, through which
        /// InternalDispose is called when the host stops.
        /// </summary>
        protected CancellationTokenRegistration _onStoppedRegist;


        protected ICBLFactory _factory;
        protected ICBLLocationConfig _locCfg;
        protected IDateTimeService _dateTimeService;
        protected readonly IOptions<CouchbaseLiteSettings> _cblSettingsOpt;
        protected readonly IOptions<CBLInternalConfig> _internalCfgOpt;


        /// <summary>
        /// Repositories keyed by queue name. CreateRepository adds at most one per name, and every
        /// read or write of the list happens while holding _semaphore.
        /// </summary>
        protected List<IQueueJobRepository> _repos = new();
        /// <summary>
        /// Initial count 1 makes this a mutex. It is not re-entrant, so a method holding it through
        /// ScopeLock must not call another method here that also takes it.
        /// </summary>
        protected SemaphoreSlim _semaphore = new(1);

        public CBLRepositoryProvider(
            ILogger<CBLRepositoryProvider> logger,
            IHostApplicationLifetime appLifetime,
            ICBLFactory factory,
            ICBLLocationConfig locCfg,
            IDateTimeService datetimeService,
            IOptions<CouchbaseLiteSettings> cblSettingsOpt, 
            IOptions<CBLInternalConfig> internalCfgOpt)
        {
            _logger = logger;
            // The callback runs on the host's stop notification, so repository disposal is tied to
            // application shutdown rather than to this provider being disposed.
            _onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
            _factory = factory;
            _locCfg = locCfg;
            _dateTimeService = datetimeService;
            _cblSettingsOpt = cblSettingsOpt;
            _internalCfgOpt = internalCfgOpt;
        }


        private void InternalDispose()
        {
            // Disposes each held repository but leaves them in the list.
            _repos?.ForEach(x => x.Dispose());
        }

        // ========= Service ===========
        
        /// <summary>
        /// QueueService의 CouchbaseLite Database folder 위치를 정한다.
        /// DB Provider가 관리하는 queue folder를 0) baseDir \ 1) QueueData \ 2) queueName 디렉토리로 통일한다.
        /// </summary>
        /// <param name="baseDir"></param>
        /// <param name="queueName"></param>
        /// <returns></returns>
        private string GetDBLocation(string baseDir, string queueName)
        {
            // Path.Combine with a single argument returns that name unchanged. For queue "orders"
            // the result is the root path, then the queue data directory name, then "orders".
            var subDir = Path.Combine(DBSchemaVersionDefinition.QueueService.QueueDataDirName);
            var dblocation = Path.Combine(baseDir, subDir, queueName);
            return dblocation;
        }

        /// <summary>
        /// 입력받은 cblsettings를 복사하면서 Queue 데이타를 위한 DBLocation으로 설정
        /// </summary>
        /// <param name="queueName"></param>
        /// <param name="cblsettings"></param>
        /// <returns></returns>
        private CouchbaseLiteSettings ArrangeQueueJobCBLSettings(string queueName, CouchbaseLiteSettings cblsettings)
        {
            // Only DBLocation is changed. The log level, message count and view index reset flag
            // are copied, so the injected shared settings object is never modified.
            return new CouchbaseLiteSettings
            {
                DBLocation = GetDBLocation(_locCfg.RootDirPath, queueName)
                , DBLogLevel = cblsettings.DBLogLevel,
                MaxMessageCount = cblsettings.MaxMessageCount,
                ResetViewIndex = cblsettings.ResetViewIndex
            };
        }

        /// <summary>
        /// 입력받은 internalcfg를 복사하면서 Queue 데이타를 위한 Internal Config으로 설정
        /// </summary>
        /// <param name="internalcfg"></param>
        /// <returns></returns>
        private CBLInternalConfig ArrangeQueueJobCBLInternalConfig(CBLInternalConfig internalcfg)
        {
            // Builds a new instance with the three values copied, so per-queue configuration does
            // not share the injected options object.
            return new CBLInternalConfig
            {
                NoBackupVersions = internalcfg.NoBackupVersions
                , ServiceDataDirName = internalcfg.ServiceDataDirName
                , Versions = internalcfg.Versions
            };
        }


        // ========= Database =============
        public void CreateRepository(Queue queue)
        {
            // The lock is held across the whole creation. Because of this, two concurrent calls
            // for the same queue cannot both pass the existence check and add two repositories.
            using var lk = new ScopeLock(_semaphore);
            // A queue name that already has a repository is skipped silently; its schemas and
            // version are not compared with the new ones.
            var repo = _repos.Exists(x => x.GetQueueName() == queue.name);
            if (repo == false)
            {
                var cblsettings = ArrangeQueueJobCBLSettings(queue.name, _cblSettingsOpt.Value);
                var internalCfgOpt = ArrangeQueueJobCBLInternalConfig(_internalCfgOpt.Value);
                // The location config is built from the per-queue copies, so its database
                // configuration points at this queue's own folder.
                var locCfg = new CBLLocationConfig(new CBLNameConfigV3(), Options.Create(cblsettings), Options.Create(internalCfgOpt));
                var db = _factory.GetDB(queue.name, locCfg.GetDatabaseConfiguration());
                // Creates the "rev1" index set with no index entries; the returned value is not
                // used afterwards.
                var indexes = db.CreateIndexes("rev1", new CBLDBIndexConfig[0]);
                // CreateView runs before RecoverView, so the ConvertToModel delegate and the
                // queue's view are registered on the database when recovery is called.
                CreateView(db, locCfg, queue);
                db.RecoverView(null, CancellationToken.None);
                // The repository receives the provider's logger, the opened database, the queue
                // name and its schemas.
                _repos.Add(new QueueJobRepository(_logger, db, _dateTimeService, queue.name, queue.schemas));
            }
        }

        private void CreateView(CBLDatabase db, ICBLLocationConfig locCfg, Queue queue)
        {
            // Documents that cannot be converted to QueueJob yield null instead of an exception.
            // The map function below accepts only QueueJob, so such documents produce no view row.
            db.ConvertToModel = (doc) =>
            {
                try
                {
                    var ret = doc.CBLDocToModel<QueueJob>();
                    return ret;
                }
                catch
                {
                    return null;
                }
            };

            // View에 Key로 지정되지 않은 필드의 search 지원을 위해 indexes 설정 생성
            List<CBLDBIndexConfig> indexes = new();
            // queue.schemas must not be null here.
            foreach (var sc in queue.schemas!)
            {
                // A schema marked for indexing gets an index on its key alone, for searching on
                // fields that are not view keys.
                if (sc.indexing == true)
                    indexes.Add(new CBLDBIndexConfig { keys = [ sc.key ] });

                // Properties get index paths of the form "schemaKey/propertyKey", for example
                // "meta/size". Schemas of type BinaryAttachment get no property indexes, even when
                // their properties are marked.
                if (sc.properties is not null && sc.properties.Any() && sc.type != QueueJobDataType.BinaryAttachment)
                {
                    foreach (var pr in sc.properties)
                    {
                        if (pr.indexing == true)
                            indexes.Add(new CBLDBIndexConfig { keys = [ $"{sc.key}/{pr.key}" ] });
                    }
                }
            }
            // The view is named after the queue and versioned by the schema version string. The
            // map function writes at most one document per job.
            var view = _factory.CreateView(db,
                queue.name,
                locCfg,
                CBLMapView.Option.None,
                queue.schemaVersion.ToString(),
                indexes,
                (obj, _, viewOpe) => // 1 object -> n pieces
                {
                    // Couchbase View에 기록된 레코드.
                    QueueJob? qJobOrNull = obj as QueueJob;
                    if (qJobOrNull is not null)
                    {
                        // The view document reuses the job id. The "_type" field set after
                        // flattening records which queue the row belongs to.
                        using var muDoc = new MutableDocument(qJobOrNull.id);
                        MakeViewDocument<QueueJob>(muDoc, "", qJobOrNull, queue.schemas!);
                        muDoc.SetString("_type", queue.name);
                        viewOpe.Save(muDoc);
                    }
                });
        }
        /// <summary>
        /// Doc으로 변환은 property -> prefix 규약은 필드명 : Prefix_필드명 자세한 규칙은 https://www.couchbase.com/blog/json-handling-in-net-couchbase/
        /// mapper 개념으로 특정 객체가 아닌 non-null property를 MutableDocument로 변환
        /// </summary>
        /// <param name="muDoc"></param>
        /// <param name="prefix"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private MutableDocument MakeViewDocument<T>(MutableDocument muDoc, string prefix, object obj, List<QueueSchema> schemas)
        {
            // Reflects over the public properties of T rather than the runtime type of obj, so
            // properties only on a subclass are ignored.
            Type t = typeof(T);
            PropertyInfo[] properties = t.GetProperties();
            foreach (var pi in properties)
            {
                if (pi.DeclaringType is null) // instance에서 옴
                    continue;

                // String properties are stored only when non-null, so an unset field is absent
                // from the view document rather than stored as null.
                if (pi.PropertyType == typeof(string))
                {
                    string? val = pi.GetValue(obj) as string;
                    if (val is not null)
                    {
                        muDoc.StoreAndIndex(prefix + pi.Name, val);
                    }
                    continue;
                }

                // Only properties of exact type QueueJobState are written here, through
                // SetOrRemoveEnum.
                if (pi.PropertyType == typeof(QueueJobState))
                {
                    var e = pi.GetValue(obj);
                    if (e is QueueJobState eof)
                        muDoc.SetOrRemoveEnum<QueueJobState>(prefix + pi.Name, eof);
                    continue;
                }

                if (pi.PropertyType == typeof(Fraction))
                {
                    Fraction? fc = pi.GetValue(obj) as Fraction;
                    if (fc is not null)
                    {
                        muDoc.StoreAndIndex(prefix + pi.Name, fc);
                    }
                    continue;
                }

                // A plain DateTime is always written. A DateTime? property is written only when it
                // has a value.
                if (pi.PropertyType == typeof(DateTime))
                {
                    var dt = pi.GetValue(obj);
                    if (dt is DateTime dtof)
                        muDoc.SetDate(prefix + pi.Name, new(dtof));
                    continue;
                }
                else if (pi.PropertyType == typeof(DateTime?))
                {
                    var dt = pi.GetValue(obj); // null
                    if(dt is not null)
                    { 
                        muDoc.SetDate(prefix + pi.Name, new(((DateTime?)dt).Value));
                    }
                    continue;
                }

                // QueueJob.contents에 대해서
                if (pi.PropertyType == typeof(JsonElement?) && pi.Name.Equals("contents", StringComparison.OrdinalIgnoreCase))
                {
                    // Handles only a JsonElement? property whose name is "contents" in any letter
                    // case. Each top-level entry becomes a field named "contents/key".
                    var dt = pi.GetValue(obj); // null
                    if (dt is not null)
                    {
                        var je = (JsonElement)dt;
                        // EnumerateObject requires contents to be a JSON object.
                        foreach (var element in je.EnumerateObject())
                        {
                            // 모든 contents[key]에 대해
                            // contents/key
                            if (element.Value.ValueKind is JsonValueKind.String)
                            {
                                var key = element.Name;
                                var val = element.Value.GetString()!;
                                muDoc.StoreAndIndex(prefix + pi.Name + "/" + key, val);
                            }
                            else if (element.Value.ValueKind is JsonValueKind.Number)
                            {
                                var key = element.Name;
                                // The number type comes from the top-level schema with the same
                                // key. Unknown keys default to Int32, so such a value must be an
                                // integer within Int32 range for GetInt32.
                                var dataTypeOrNull = GetDataType(schemas, key ?? "");
                                QueueJobDataType dataType = dataTypeOrNull ?? QueueJobDataType.Int32;
                                SetNumber(muDoc, dataType, prefix + pi.Name + "/" + key, element.Value);
                            }
                            else if (element.Value.ValueKind is JsonValueKind.True or JsonValueKind.False)
                            {
                                var key = element.Name;
                                var val = element.Value.GetBoolean();
                                muDoc.SetBoolean(prefix + pi.Name + "/" + key, val);
                            }
                            else if (element.Value.ValueKind is JsonValueKind.Object) // to handle QueueJobObject
                            {
                                // Nested objects are flattened one level only. A field "size"
                                // inside "meta" becomes "contents/meta/size". Arrays, nulls and
                                // deeper objects are skipped.
                                var objkey = element.Name; // contents/objkey

                                foreach (var conkey in element.Value.EnumerateObject())
                                {
                                    if (conkey.Value.ValueKind is JsonValueKind.String)
                                    {
                                        var key = conkey.Name;
                                        var val = conkey.Value.GetString()!;
                                        muDoc.StoreAndIndex(prefix + pi.Name + "/" + objkey + "/" + key, val);
                                    }
                                    else if (conkey.Value.ValueKind is JsonValueKind.Number)
                                    {
                                        var key = conkey.Name;
                                        // The type lookup uses "objkey.key", for example
                                        // "meta.size". GetDataType then resolves it as the "size"
                                        // property of the "meta" schema.
                                        var dataTypeOrNull = GetDataType(schemas, objkey + "." + key);
                                        QueueJobDataType dataType = dataTypeOrNull ?? QueueJobDataType.Int32;
                                        SetNumber(muDoc, dataType, prefix + pi.Name + "/" + objkey + "/" + key, conkey.Value);
                                    }
                                    else if (conkey.Value.ValueKind is JsonValueKind.True or JsonValueKind.False)
                                    {
                                        var key = conkey.Name;
                                        var val = conkey.Value.GetBoolean();
                                        muDoc.SetBoolean(prefix + pi.Name + "/" + objkey + "/" + key, val);
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
            }

            // Returns the same document it was given, now filled with fields.
            return muDoc;
        }

        /// <summary>
        /// read json value for QueueJob contents according to schema type
        /// </summary>
        /// <param name="key"></param>
        /// <param name="jsonValue"></param>
        private void SetNumber(MutableDocument muDoc, QueueJobDataType type, string key, JsonElement jsonValue)
        {
            int val;
            uint uVal;
            Int64 i64Val;
            UInt64 u64Val;

            // Types without a case here, including non-numeric schema types, write nothing for the
            // key. Each Get call requires the JSON number to fit the chosen type.
            switch (type)
            {
                case QueueJobDataType.Int32:
                    val = jsonValue.GetInt32();
                    muDoc.SetInt(key, val);
                    break;
                case QueueJobDataType.UInt32:
                    uVal = jsonValue.GetUInt32();
                    // A uint always fits in a long, so it is stored through SetLong.
                    muDoc.SetLong(key, uVal);
                    break;
                case QueueJobDataType.Int64:
                    i64Val = jsonValue.GetInt64();
                    muDoc.SetLong(key, i64Val);
                    break;
                case QueueJobDataType.UInt64:
                    u64Val = jsonValue.GetUInt64();
                    // A ulong may exceed the long range, so it goes through StoreAndIndex instead
                    // of SetLong.
                    muDoc.StoreAndIndex(key, u64Val);
                    break;
                case QueueJobDataType.Double:
                    double dVal = jsonValue.GetDouble();
                    muDoc.SetDouble(key, dVal);
                    break;
            }
        }

        /// <summary>
        /// Splits on "." and uses the first part as the schema key and the second as the property
        /// key. A key with no dot looks up a top-level schema only.
        /// </summary>
        private QueueJobDataType? GetDataType(List<QueueSchema> schemas, string key)
        {
            // Split always returns at least one element, so the first branch always runs.
            // "meta.size" finds schema "meta" and then its property "size". Parts after the second
            // are ignored. A missing schema or property gives null.
            string[] subKeys = key.Split(".");
            QueueSchema? schema = null;
            if(subKeys.Length >= 1)
            {
                schema = schemas.FirstOrDefault(x => x.key == subKeys[0]);
                if(subKeys.Length >= 2)
                {
                    schema = schema?.properties?.FirstOrDefault(x => x.key == subKeys[1]);
                }
            }
            return schema?.type;
        }


        /// <summary>
        /// 해당 큐관리 서비스 반환
        /// </summary>
        /// <param name="queueName"></param>
        /// <returns></returns>
        public IQueueJobRepository? GetRepositoryService(string queueName)
        {
            // Returns null when no repository has that queue name.
            using var lk = new ScopeLock(_semaphore);
            return _repos.FirstOrDefault(x => (x.GetQueueName() == queueName));
        }

        /// <summary>
        /// 해당 큐관리 서비스 삭제
        /// </summary>
        /// <param name="queueName"></param>
        public void RemoveRepository(string queueName)
        {
            using var lk = new ScopeLock(_semaphore);
            // First throws InvalidOperationException when no repository has that name.
            var qsrepo = _repos.First(x => x.GetQueueName().Equals(queueName));
            // The database is deleted only when the repository implements IDBProvider. The view's
            // own database is deleted before the queue database.
            var db = (qsrepo as IDBProvider)?.GetDB();
            if(db is not null)
            {
                var view = db.GetView(queueName);
                view.DB.Delete();
                db.Delete();
            }
            // Removes every entry with that name from the list, even when no database was deleted.
            _repos.RemoveAll(x => x.GetQueueName().Equals(queueName));
        }

        /// <summary>
        /// Blocks in the constructor until the semaphore is free and releases it on Dispose. With
        /// "using var", the lock is released at the end of the enclosing method, including when an
        /// exception leaves it.
        /// </summary>
        private class ScopeLock : IDisposable
        {
            private SemaphoreSlim _semaphore;
            public ScopeLock(SemaphoreSlim semaphore)
            {
                _semaphore = semaphore;
                _semaphore.Wait();
            }
            public void Dispose()
            {
                _semaphore?.Release();
            }
        }
    }
}
