using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Couchbase.Lite;
using Couchbase.Lite.Query;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.CBL.Query;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Couchbase Lite를 이용한 신원(Identity) 리포지토리
    /// </summary>
    public class CBLIdentityRepositoryImpl : IDisposable
    {
        /// <summary>
        /// Sync target DB name
        /// </summary>
        protected const string syncTargetDbName = "eh-identity";

        /// <summary>
        /// 시스템 문서 prefix (저장되지 않고 읽힌다)
        /// </summary>
        public string SystemDocIdPrefix { get { return "system:"; } }

        /// <summary>
        /// 싱크 문서 prefix (푸시 대상: 로컬 저장 및 원격 대상 동기화 된다.)
        /// </summary>
        protected string syncDocIdPrefix { get { return SystemDocIdPrefix + "sync:"; } }

        /// <summary>
        /// 로거
        /// </summary>
        protected readonly ILogger<CBLIdentityRepository> logger;

        protected ICBLLocationConfig locCfg;
        protected ICBLFactory factory;
        protected IJsonPatchService jsonPatchSvc;
        public ICBLSyncService syncSvc { get; }

        protected CBLDatabase identityDB;

        public CBLIdentityRepositoryImpl(ILogger<CBLIdentityRepository> logger,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            IJsonPatchService jsonPatchSvc,
            ICBLSyncService syncSvc)
        {
            this.logger = logger;
            this.locCfg = locCfg;
            this.factory = factory;
            this.jsonPatchSvc = jsonPatchSvc;
            this.syncSvc = syncSvc;
        }

        public void Dispose()
        {
            syncSvc?.Dispose();
            identityDB?.Dispose();
        }

        /// <summary>
        /// 리포지토리 초기화
        /// </summary>
        public void Initialize()
        {
            // Must run before any other member; until then identityDB is null.
            identityDB = factory.GetDB("identity", locCfg.GetDatabaseConfiguration());

            // Initialize index
            var ret_names = identityDB.CreateIndexes("rev1",
                new[]
                {
                    new CBLDBIndexConfig()
                    {
                        fullText = false,
                        keys = new [] { "docType" },
                    },

                    new CBLDBIndexConfig()
                    {
                        fullText = false,
                        keys = new [] { "name" },
                    },
                });

            // Print names
            foreach (var name in ret_names)
                logger.LogInformation("Create Index: " + name);

            #region Initialize DB for CBL
            // Returns null for any document that is not a User or fails to convert, instead of
            // throwing.
            identityDB.ConvertToModel = doc =>
            {
                try
                {
                    if (doc.GetNullableEnum<IdentityDocType>("docType") ==
                            IdentityDocType.User)
                        return doc.CBLDocToModel<User>();
                }
                catch
                {
                    // Convert 실패시 DB 에러 또는 model 에러 가능함.
                    // 따라서, 로깅은 DB에서 별도로 수행할 것.
                }
                return null;
            };
            // Any model type other than User maps to a null document.
            identityDB.ConvertToDocument = model =>
            {
                return model switch
                {
                    User user => user.ToCBLDocument<User>(),
                    _ => null,
                }; ;
            };
            #endregion

            // Sync starts only after the converters are set.
            syncSvc.Initialize(identityDB, syncDocIdPrefix, syncTargetDbName);

        }

        /// <summary>
        /// CBL DB object
        /// </summary>
        public CBLDatabase DB { get { return identityDB; } }

        /// <summary>
        /// 모델 문서 가져오기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <returns></returns>
        public T GetModel<T>(string docId, bool allowNotFound)
            where T : class, IIdentityDocument
        {
            var (doc, model) = GetDocument<T>(docId, allowNotFound);
            // The document is disposed here since only the model is returned.
            using (doc) return model;
        }

        /// <summary>
        /// DB 문서 및 모델 가져오기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <param name="allowNotFound"></param>
        /// <returns></returns>
        /// <exception cref="EHubException"></exception>
        public (Document doc, T model) GetDocument<T>(string docId,
            bool allowNotFound)
            where T : class, IIdentityDocument
        {
            // Null or empty ids are rejected before any database lookup.
            if (string.IsNullOrEmpty(docId)) throw new EHubException(EHubError.InvalidArgument);

            // get Couchbase DB document
            var dbDoc = identityDB.GetDocument(docId);
            if (dbDoc == null)
            {
                if (allowNotFound == true)
                    return (null, null);
                else
                    throw new EHubException(EHubError.NotFound, "User id '" + docId + "' is not found.");
            }

            // Get Model object
            var model = dbDoc.CBLDocToModel<T>();

            // Check model type. docType should match the model type
            if (dbDoc.GetNullableEnum<IdentityDocType>("docType") != CBLIdentityExtensions.GetIdentityDocType(typeof(T)))
            {
                using (dbDoc) throw new EHubException(EHubError.InvalidData);
            }

            return (dbDoc, model);
        }

        /// <summary>
        /// CBLModel을 이용해 CouchbaseLite DB에 밀어넣기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public CBLRepoOperationResult CreateDocument<T>(ICBLBatchContext context, DateTime ctxModified, T model) where T : class, IIdentityDocument
        {
            // A new document gets the same created and modified time, namely the batch time.
            model.modified = model.created = ctxModified;

            using var muDoc = model.ToCBLDocument();
            // default for the former model marks this as a create.
            return _SaveDocument(context, muDoc, default, model).result;
        }

        /// <summary>
        /// CBLModel을 이용해 CouchbaseLite DB 변경하기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private (CBLRepoOperationResult result, T formerModel) _UpdateDocument<T>
            (ICBLBatchContext context, DateTime ctxModified, Document dbDoc, T model)
            where T : class, IIdentityDocument
        {
            var formerModel = dbDoc.CBLDocToModel<T>();

            // When created date of new model is set.
            // In this case, that will be treated as changing created date.
            if (formerModel.created.HasValue)
                model.created = formerModel.created;

            model.modified = ctxModified;

            // The new model is written over a mutable copy of the stored document.
            using var muDoc = model.ToCBLDocument<T>(dbDoc.ToMutable());
            return _SaveDocument(context, muDoc, formerModel, model);
        }

        private (CBLRepoOperationResult result, T formerModel) _SaveDocument<T>
            (ICBLBatchContext context, MutableDocument muDoc, T formerModel, T model)
            where T : class, IIdentityDocument
        {
            // The callback writes the saved id and revision back into the model, so callers see
            // the new rev.
            context.Save(muDoc, formerModel, model, m =>
            {
                model.id = muDoc.Id;
                model.rev = muDoc.RevisionID;
            });

            // After success, update modified info for other reference
            return (new CBLRepoOperationResult(true, muDoc.Sequence), formerModel);
        }

        public (CBLRepoOperationResult result, T formerModel) UpdateDocument<T>(ICBLBatchContext context, DateTime ctxModified,
            Document dbDoc, T model) where T : class, IIdentityDocument
        {
            // check revision if supported
            if (!string.IsNullOrEmpty(model.rev) && dbDoc.RevisionID != model.rev)
                throw new EHubException(EHubError.RevisionError, "Revision '" + model.rev + "' is not matched.");

            return _UpdateDocument(context, ctxModified, dbDoc, model);
        }

        /// <summary>
        /// Patch를 이용해 CouchbaseLite 도큐먼트 변경하기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <param name="patch"></param>
        /// <returns></returns>
        public (CBLRepoOperationResult result, T formerModel, T patchedModel) PatchDocument<T>(ICBLBatchContext context, DateTime ctxModified,
            string docId, string docRev, JsonElement patch) where T : class, IIdentityDocument
        {
            var (doc, model) = GetDocument<T>(docId, false);
            using (doc)
            {
                // check revision if supported
                if (!string.IsNullOrEmpty(docRev) && doc.RevisionID != docRev)
                    throw new EHubException(EHubError.RevisionError, "Revision '" + docRev + "' is not matched.");

                // Apply JSON patch
                var patched = jsonPatchSvc.ApplyJsonPatch(model, patch);

                // Apply changes for DB doc
                var (result, formerModel) = _UpdateDocument(context, ctxModified, doc, patched);
                return (result, formerModel, patched);
            }
        }

        /// <summary>
        /// CouchbaseLite 도큐먼트 삭제하기
        /// </summary>
        /// <param name="dbDoc"></param>
        /// <returns></returns>
        public CBLRepoOperationResult DeleteDocument<T>(ICBLBatchContext context, Document dbDoc, T model) where T : class, IIdentityDocument
        {
            if (dbDoc == null) throw new ArgumentException();

            context.Delete(dbDoc, model);
            return new(true, dbDoc.Sequence);
        }

        /// <summary>
        /// 모델 문서 삭제
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <returns></returns>
        public (CBLRepoOperationResult result, T formerModel) DeleteDocument<T>(ICBLBatchContext context, string docId)
            where T : class, IIdentityDocument
        {
            var (doc, model) = GetDocument<T>(docId, false);
            using (doc)
            {
                var result = DeleteDocument(context, doc, model);
                return (result, model);
            }
        }

        #region Query Helper
        #region Query Expression/Select Helper methods
        /// <summary>
        /// Builds query expression from parameter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <returns></returns>
        private IExpression _BuildExpression<T>(QueryExpression qe)
            where T : class, IIdentityDocument
        {
            var conds = new List<IExpression>();

            // Build condition-expression
            var exp = conds.Aggregate((IExpression)null, (e, x) => e.ConcatAnd(x));

            // conds is always empty here, so exp starts as null; the docType condition is added
            // whether or not qe is given, and ConcatAnd joins it with the condition built so far.
            exp = Expression.Property("docType").EqualTo(Expression.String(CBLIdentityExtensions.GetIdentityDocType(typeof(T)).ToString()))
                .ConcatAnd(exp);

            return exp;
        }

        /// <summary>
        /// Compose query from conditions
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <returns></returns>
        private IQuery _BuildQuery<T>(QueryExpression qe, int? start, int? count)
            where T : class, IIdentityDocument
        {
            var exp = _BuildExpression<T>(qe);
            if (exp != null)
            {
                var query = QueryBuilder
                    .Select(SelectResult.Expression(Meta.ID))
                    .From(identityDB.Source)
                    .Where(exp)
                    .Limit(count.LimitExp(1000), start.OffsetExp());

                return query;
            }
            else return null;
        }
        #endregion

        #region Query methods
        /// <summary>
        /// 조건으로 문서 ID 읽기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public List<string> QueryIds<T>(QueryExpression qe, int? start, int? count)
                   where T : class, IIdentityDocument
        {
            var query = _BuildQuery<T>(qe, start, count);
            if (query != null)
            {
                var rs = query.Execute();
                var retIds = new List<string>();

                foreach (var r in rs)
                {
                    // The selected Meta.ID column is read back under the name "id".
                    retIds.Add(r.GetString("id"));
                }

                using (query) return retIds;
            }
            else throw new ArgumentException();
        }

        /// <summary>
        /// 조건으로 모델 읽기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <returns></returns>
        public async Task<List<T>> QueryModelsAsync<T>(QueryExpression qe, int? start, int? count)
            where T : class, IIdentityDocument
        {
            var ids = this.QueryIds<T>(qe, start, count);

            // Each id is loaded in its own task, and WhenAll keeps the query order in the result.
            var ret_modles = await ids.Select(x => Task.Run(() => GetModel<T>(x, false)))
                .WhenAll().ConfigureAwait(false);

            return ret_modles.ToList();
        }

        /// <summary>
        /// 조건으로 모델 카운팅
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public CountResult Count<T>(QueryExpression qe) where T : class, IIdentityDocument
        {
            var exp = _BuildExpression<T>(qe);
            if (exp != null)
            {
                var query = QueryBuilder
                    .Select(Select.Count)
                    .From(identityDB.Source)
                    .Where(exp);

                var results = query.Execute().AllResults();
                // A count query returns one row whose first column holds the total.
                return new CountResult() { total = results[0].GetInt(0) };
            }
            else throw new ArgumentException();
        }
        #endregion
        #endregion
    }
}
