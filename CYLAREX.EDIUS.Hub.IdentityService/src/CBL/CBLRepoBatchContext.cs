using System;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Couchbase Lite용 IBatchContext 구현
    /// </summary>
    public class CBLRepoBatchContext : IBatchContext
    {
        /// <summary>
        /// Set only inside InBatch; the document methods below rely on it and must be called from
        /// within the action passed to InBatch.
        /// </summary>
        protected ICBLBatchContext context;
        private CBLIdentityRepositoryImpl impl;
        public CBLRepoBatchContext(CBLIdentityRepositoryImpl impl)
        {
            this.impl = impl;
        }

        /// <summary>
        /// The action runs inside the database batch, so every change it makes through this context
        /// is stamped with the same Modified value.
        /// </summary>
        public void InBatch(Action<IBatchContext> action)
        {
            // The lambda parameter shadows the field; the assignment below stores the batch's own
            // context for later calls.
            impl.DB.InBatch(context =>
            {
                // Set modified time per batch
                Modified = DateTime.UtcNow;

                this.context = context;
                action(this);
            });
        }

        public DateTime Modified { get; set; }

        /// <summary>
        /// 모델 문서 생성
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <returns></returns>
        public IDbOperationResult CreateDocument<T>(T model) where T : class, IIdentityDocument
        {
            return impl.CreateDocument(context, Modified, model);
        }

        /// <summary>
        /// 문서 갱신
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbDoc_"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public (IDbOperationResult result, T formerModel) UpdateDocument<T>(
            IDbDocument dbDoc_, T model) where T : class, IIdentityDocument
        {
            // A document that is not a CBLRepoDocument, or is null, becomes a null Doc here.
            var dbDoc = (dbDoc_ as CBLRepoDocument)?.Doc;
            var (result, formerModel) = impl.UpdateDocument(context, Modified, dbDoc, model);

            return (result, formerModel);
        }

        /// <summary>
        /// 문서를 패치(변형) 한다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <param name="docRev"></param>
        /// <param name="patch"></param>
        /// <returns></returns>
        public (IDbOperationResult result, T formerModel, T patchedModel) PatchDocument<T>(
            string docId, string docRev,
            JsonElement patch) where T : class, IIdentityDocument
        {
            var (result, formerModel, patchedModel) = impl.PatchDocument<T>(context, Modified, docId, docRev, patch);
            return (result, formerModel, patchedModel);
        }

        /// <summary>
        /// 문서를 삭제함.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="docId"></param>
        /// <returns></returns>
        public (IDbOperationResult result, T formerModel) DeleteDocument<T>(string docId) where T : class, IIdentityDocument
        {
            // Unlike create, update and patch, delete takes no Modified time.
            var (result, model) = impl.DeleteDocument<T>(context, docId);
            return (result, model);
        }
    }

}
