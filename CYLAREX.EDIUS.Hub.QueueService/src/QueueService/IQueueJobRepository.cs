using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.QueueService {
    /// <summary>
    /// Owners must dispose the repository. Document changes go through InBatchItem so they commit
    /// or roll back together. GetSchemas may return null.
    /// </summary>
    public interface IQueueJobRepository : IDisposable{
        /// <summary>
        /// Repositoryのトランザクション境界内での処理を行う
        /// </summary>
        /// <param name="action">Repositoryが持つトランザクション境界内でドキュメントを操作する処理</param>
        /// <returns>Repositoryのトランザクション境界内での処理がコミットまたはロールバックされる処理</returns>
        Task InBatchItem(Action<IBatchContext> action);

        /// <summary>
        /// Queue Job Repositoryが管理するキュー名を取得
        /// </summary>
        /// <returns>キュー名</returns>
        string GetQueueName();

        /// <summary>
        /// Queue Job Repositoryが管理するキュー情報が持つスキーマ情報一覧を取得
        /// </summary>
        /// <returns>スキーマ情報の一覧</returns>
        IEnumerable<QueueSchema>? GetSchemas();
    }
}
