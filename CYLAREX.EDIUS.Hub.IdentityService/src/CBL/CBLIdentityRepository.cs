using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;

using CYLAREX.EDIUS.Hub.Repository;

using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Couchbase Lite를 이용한 신원(Identity) 리포지토리
    /// </summary>
    public class CBLIdentityRepository : IIdentityRepository, IDisposable
    {
        #region Initialize

        /// <summary>
        /// 로거
        /// </summary>
        protected readonly ILogger<CBLIdentityRepository> logger;

        /// <summary>
        /// The implementation is built here but stays unopened until Initialize runs.
        /// </summary>
        public CBLIdentityRepository(ILogger<CBLIdentityRepository> logger,
            ICBLLocationConfig locCfg,
            ICBLFactory factory,
            IJsonPatchService jsonPatchSvc,
            ICBLSyncService syncSvc,
            IHostApplicationLifetime appLifetime)
        {
            this.logger = logger;
            this.impl = new CBLIdentityRepositoryImpl(logger,
                locCfg, factory, jsonPatchSvc, syncSvc);

            // should register to IHostApplicationLifetime
            // The actual disposing will run from ApplicationStopped event
            onStoppedRegist = appLifetime.ApplicationStopped.Register(InternalDispose);
        }
        #endregion

        #region IDispose
        CBLIdentityRepositoryImpl impl;
        CancellationTokenRegistration onStoppedRegist;

        /// <summary>
        /// impl is never cleared, so a stop event followed by Dispose disposes impl twice.
        /// </summary>
        void InternalDispose()
        {
            impl?.Dispose();
        }
        public void Dispose()
        {
            // Disposes the implementation first, then removes the stop registration.
            InternalDispose();
            onStoppedRegist.Dispose();
        }
        #endregion

        /// <summary>
        /// 리포지토리 초기화
        /// </summary>
        public Task Initialize()
        {
            // Initialize opens the database and indexes synchronously, so it is moved onto the
            // thread pool.
            return Task.Run(() => impl.Initialize());
        }

        #region User Related APIs
        #region CBLIdentityRepository API implementation

        /// <summary>
        /// CBL DB object
        /// </summary>
        public CBLDatabase DB { get { return impl.DB; } }

        /// <summary>
        /// 모델 문서 가져오기
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <param name="allowNotFound"></param>
        /// <returns></returns>
        public DocumentResult<T> GetDocument<T>(string docId, bool allowNotFound = false) where T : class, IIdentityDocument
        {
            // The returned document is wrapped for callers and not disposed here; it stays usable
            // for a later UpdateDocument in a batch.
            var (doc, model) = impl.GetDocument<T>(docId, allowNotFound);

            return new DocumentResult<T>()
            {
                dbDoc = (doc != null) ? new CBLRepoDocument(doc) : null,
                model = model,
            };
        }

        /// <summary>
        /// 모델 문서 가져오기 (비동기)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <param name="allowNotFound"></param>
        /// <returns></returns>
        public Task<DocumentResult<T>> GetDocumentAsync<T>(string docId,
            bool allowNotFound = false) where T : class, IIdentityDocument
        {
            return Task.Run(() => GetDocument<T>(docId, allowNotFound));
        }

        /// <summary>
        /// 배치(트랜잭션)처리 (비동기)
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public Task InBatchAsync(Action<IBatchContext> action)
        {
            // A new context per call, so concurrent batches do not share the context field or
            // Modified value.
            var context = new CBLRepoBatchContext(impl);
            return Task.Run(() => context.InBatch(action));
        }

        /// <summary>
        /// 조건으로 모델 읽기 (비동기)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public Task<List<T>> QueryModelsAsync<T>(QueryExpression qe, int? start, int? count) where T : class, IIdentityDocument
        {
            // Already asynchronous, so it is returned directly without Task.Run.
            return impl.QueryModelsAsync<T>(qe, start, count);
        }

        /// <summary>
        /// 조건으로 모델 카운팅 (비동기)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="qe"></param>
        /// <returns></returns>
        public Task<CountResult> CountAsync<T>(QueryExpression qe) where T : class, IIdentityDocument
        {
            return Task.Run(() => impl.Count<T>(qe));
        }
        #endregion
        #endregion

        #region ISyncService implementation
        /// <summary>
        /// 특정 푸시/풀 상태 보기
        /// </summary>
        public Task<SyncContext> GetSyncContextAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.GetSyncContext(targetHost));
        }

        /// <summary>
        /// 모든 푸시/풀 상태 보기
        /// </summary>
        public Task<List<SyncContext>> EnumSyncContextsAsync()
        {
            return Task.Run(() => impl.syncSvc.EnumSyncContexts());
        }

        /// <summary>
        /// 지정한 호스트와 푸시/풀을 시작함.
        /// </summary>
        /// <param name="targetHost"></param>
        /// <returns></returns>
        public Task<SyncContext> CreateSyncContextAsync(string targetHost, SyncContextParams param)
        {
            // clone param to override
            var new_param = (SyncContextParams)param.Clone();

            // compose new filter function
            new_param.Filter = sfp =>
            {
                // Exclude system doc internally
                if (sfp.DocId.StartsWith(impl.SystemDocIdPrefix)) return false;

                // Chain previous filter
                return param.Filter?.Invoke(sfp) ?? true;
            };

            // The composed filter still reads the original param.Filter, so it must stay the
            // caller's filter and not the new one.
            return impl.syncSvc.CreateSyncContextAsync(targetHost, new_param);
        }

        /// <summary>
        /// 호스트와의 이전 푸시/풀을 종료함.
        /// </summary>
        /// <param name="targetHost">target server to stop in ISyncService</param>
        /// <returns></returns>
        public Task DeleteSyncContextAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.DeleteSyncContext(targetHost));
        }

        /// <summary>
        /// 지정한 로컬 DB와 싱크된 타겟 정보를 구함.
        /// </summary>
        /// <param name="targetHost"></param>
        /// <returns></returns>
        public Task<SyncTarget> GetSyncTargetAsync(string targetHost)
        {
            return Task.Run(() => impl.syncSvc.GetSyncTarget(targetHost));
        }

        /// <summary>
        /// 지정한 로컬 DB와 싱크된 타겟 정보를 구함.
        /// </summary>
        /// <returns></returns>
        public Task<List<SyncTarget>> EnumSyncTargetsAsync()
        {
            return Task.Run(() => impl.syncSvc.EnumSyncTargets());
        }

        #endregion
    }
}
