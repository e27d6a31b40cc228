using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService {
    /// <summary>
    /// Every operation is scoped by queue name, and most results are nullable, so callers must
    /// handle null. In GetJobs, startAt and maxResults are optional paging bounds. PostJob throws
    /// EHubException when the job does not match the queue's schemas. RequestJob returns at most
    /// maxCount jobs for the engine and waits until the timeout, and cancellationToken can end the
    /// wait early. NotifyJob returns the job whose notification was started.
    /// </summary>
    public interface IQueueJobService {
        /// <summary>
        /// 指定したキュー名でjobsを絞り込んで取得する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="startAt">検索開始位置</param>
        /// <param name="maxResults">検索結果の最大数</param>
        /// <returns>キューに紐づいたJob一覧</returns>
        Task<List<QueueJob>?> GetJobs(string queueName, int? startAt, int? maxResults);

        /// <summary>
        /// 指定したキュー名でジョブを取得する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="id">ジョブId</param>
        /// <returns>ジョブ</returns>
        Task<QueueJob?> GetJob(string queueName, string id);

        /// <summary>
        /// 指定したキュー名のキューにジョブを作成する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="job">リクエストされたジョブ</param>
        /// <returns>作成したジョブのIdが設定されたQueueJob</returns>
        /// <exception cref="EHubException">指定したキューに紐づいたスキーマと一致しない</exception>
        Task<QueueJob?> PostJob(string queueName, QueueJob job);

        /// <summary>
        /// 指定されたエンジンがジョブを要求する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="engine">エンジン</param>
        /// <param name="maxCount">最大要求数</param>
        /// <param name="timeout">タイムアウトになるまでの時間</param>
        /// <param name="cancellationToken">ジョブ状態の監視キャンセル要求通知</param>
        /// <returns>ジョブ一覧</returns>
        Task<List<QueueJob>?> RequestJob(string queueName, string engine, int maxCount, int timeout, CancellationToken cancellationToken);

        /// <summary>
        /// 指定したキュー名とジョブIDのジョブを削除する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="id">ジョブId</param>
        Task DeleteJob(string queueName, string id);

        /// <summary>
        /// 指定したキュー名とジョブIDのジョブを更新する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="id">ジョブId</param>
        /// <param name="updateJob">ジョブ更新情報</param>
        /// <returns>ジョブ</returns>
        Task<QueueJob?> UpdateJob(string queueName, string id, UpdateJob updateJob);

        /// <summary>
        /// 指定したキュー名のジョブを検索する
        /// </summary>
        /// <param name="queueName">キュー名</param>
        /// <param name="searchParams">検索条件</param>
        /// <returns>検索結果</returns>
        Task<QueueJobSearchResult?> SearchJob(string queueName, Hub.Models.Search.ParameterSet searchParams);

        /// <summary>
        /// ジョブを通知する
        /// </summary>
        /// <param name="queueName">キュー識別名</param>
        /// <param name="id">ジョブId</param>
        /// <returns>通知が開始されたジョブ情報</returns>
        Task<QueueJob?> NotifyJob(string queueName, string id);
    }
}
