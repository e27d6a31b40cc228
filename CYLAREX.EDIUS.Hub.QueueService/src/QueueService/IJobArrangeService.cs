using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.QueueService {
    /// <summary>
    /// Holds the job rules: state transition checks, initial setup, schema validation and state
    /// reverting. VerifyStateTransition takes the new state first and the previous state second, so
    /// swapping them checks the reverse transition. The caller passes in the clock.
    /// </summary>
    public interface IJobArrangeService {
        /// <summary>
        /// ジョブ状態遷移の検証
        /// </summary>
        /// <param name="newState">新規ジョブ状態</param>
        /// <param name="prevState">以前のジョブ状態</param>
        /// <returns>遷移が可能な場合true</returns>
        bool VerifyStateTransition(QueueJobState newState, QueueJobState prevState);
        /// <summary>
        /// ジョブ情報の更新
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <param name="updateJob">ジョブ更新情報</param>
        void UpdateJob(QueueJob job, UpdateJob updateJob, IDateTimeService dateTimeService);

        /// <summary>
        /// 初期ジョブ情報の作成
        /// </summary>
        /// <param name="job">ジョブ</param>
        void MakeupInitialJob(QueueJob job, IDateTimeService dateTimeService);

        /// <summary>
        /// バリデーション
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <param name="schemas">スキーマ情報</param>
        void Validation(QueueJob job, List<QueueSchema> schemas);

        /// <summary>
        /// ジョブの先頭に対して以降のステータスを与えて復帰した場合に、遷移先のジョブステータスへ変化させます
        /// </summary>
        /// <param name="prevState">変更前のステータス</param>
        UpdateJob RevertJobStateFrom(QueueJobState prevState);
    }
}
