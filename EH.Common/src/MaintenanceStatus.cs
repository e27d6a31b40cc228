using System.Diagnostics;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// IMaintenanceStatus를 구현하는 기본 클래스
    /// </summary> 
    public class MaintenanceStatus : IMaintenanceStatus
    {
        /// <summary>
        /// 서비스가 사용 가능한 상태인지 여부
        /// </summary>
        private bool isAvailable = false;
        /// <summary>
        /// UnderMaintenance 상태시, 현재 작업 단계
        /// </summary>
        private string stage = "";
        /// <summary>
        /// UnderMaintenance 상태시, 상세 정보
        /// </summary>
        private string detail = "";
        /// <summary>
        /// UnderMaintenance 상태시, 진행도
        /// </summary>
        private Fraction? progress = null;
        /// <summary>
        /// 상태 해시를 계산하는 서비스
        /// </summary>
        private IHashService hashSvc;
        /// <summary>
        /// 동시성을 위해 status 변수들을 보호하는 잠금 객체
        /// </summary>
        private object statusLock = new();
        /// <summary>
        /// GetServiceStatus 결과가 갱신되면 set되는 이벤트 리스트
        /// </summary>
        private List<AutoResetEvent> updateEvents = new();
        /// <summary>
        /// SetComplete가 호출되면 해제되는 세마포어
        /// </summary>
        private SemaphoreSlim completed = new(0);
        public MaintenanceStatus(IHashService hashSvc)
        {
            this.hashSvc = hashSvc;
        }
        /// <summary>
        /// 서비스가 사용 가능한 상태인지 여부
        /// </summary>
        public bool IsAvailable => isAvailable;
        /// <summary>
        /// 서비스가 사용 가능 상태가 아닐 경우에 그 이유를 간략하게 설명
        /// 클라이언트가 다시 요청하기 전까지 안내할 시간을 가늠할 수 있도록 진행도도 포함
        /// </summary>
        public string UnavailableReason
        {
            get
            {
                lock(statusLock)
                {
                    // Yields just "stage detail" with no percent when progress is null or its
                    // denominator is zero, so the division below never sees zero.
                    string reason = stage + " " + detail;
                    if (progress != null && progress.denominator != 0)
                    {
                        // Integer division truncates, so 2 of 3 gives 66, not 67.
                        int percent = 100 * progress.numerator / progress.denominator;
                        reason += ($" : {percent}%");
                    }
                    return reason;
                }
            }
        }
        /// <summary>
        /// ServiceStatus 객체를 읽어서
        /// 서버가 작동 가능한 상태인지 판단한다.
        /// </summary> 
        public ServiceStatus GetServiceStatus()
        {
            // The Ready default stands only while isAvailable is true; a Ready status never
            // carries maintenance data.
            ServiceStatus status = new() { state = ServiceState.Ready };
            lock (statusLock)
            {
                if (!isAvailable)
                {
                    status.state = ServiceState.UnderMaintenance;
                    status.maintenance = new()
                    {
                        stage = stage,
                        description = detail,
                        progress = (progress != null && progress.denominator != 0) ? progress : new(0, 1),
                    };
                }
            }
            // The hash is taken after the lock is released and covers the whole status; callers
            // compare it against their previous "since" to detect a change.
            status.since = hashSvc.GetHash(status);
            return status;
        }
        /// <summary>
        /// ServiceStatus 객체를 읽어서
        /// 서버가 작동 가능한 상태인지 판단한다.
        /// GetServiceStatus와는 달리 결과가 변경되면 바로 반환한다.
        /// </summary> 
        public async Task<ServiceStatus> GetServiceStatusAsync(
            string? since, int timeout, CancellationToken cancellationToken
        )
        {
            // Each waiting call gets its own event, removed in finally so that _OnUpdated never
            // signals an event from a call that has ended.
            using (AutoResetEvent ev = new(false))
            {
                try
                {
                    lock(updateEvents)
                    {
                        // The event is registered before the first read, so an update between the
                        // read and the wait still sets it and is not missed.
                        updateEvents.Add(ev);
                    }
                    Stopwatch sw = Stopwatch.StartNew();
                    ServiceStatus result;
                    do
                    {
                        int remainMS = timeout - (int) sw.ElapsedMilliseconds;
                        result = GetServiceStatus();
                        // Returns at once when no "since" is given, when the timeout has run out,
                        // or when the hash differs from the caller's.
                        if (remainMS <= 0 || string.IsNullOrEmpty(since) || result.since != since) 
                            break;
                        // An auto-reset event can wake for an update that leaves the hash
                        // unchanged; the loop then reads again and waits for the remaining time.
                        await ev.WaitOneAsync(remainMS, cancellationToken).ConfigureAwait(false);
                    } while (true);
                    return result;
                } 
                finally
                {
                    lock (updateEvents)
                    {
                        updateEvents.Remove(ev);
                    }
                }
            }
        }
        /// <summary>
        /// 상태 변경 시 호출
        /// updateEvents의 모든 항목에게 통지
        /// </summary>
        private void _OnUpdated()
        {
            lock (updateEvents)
            { 
                // Runs under the list lock so that no event is disposed while it is being set.
                updateEvents.ForEach(x => x.Set());
            } 
        }
        /// <summary>
        /// IMaintenanceTask 외부에서 호출하지 말 것
        /// 서버가 사용 가능한 상태로 변경되었음이 통보
        /// </summary>
        public void SetAvailable()
        {
            lock (statusLock)
            {
                isAvailable = true;
            }
            _OnUpdated();
        }
        /// <summary>
        /// IMaintenanceTask 외부에서 호출하지 말 것
        /// 서버가 준비되지 않았음을 통보
        /// </summary>
        public void UpdateStatus(string? stage, string? detail, Fraction? progress)
        {
            lock (statusLock)
            {
                if (stage != null)
                {
                    // A new stage resets detail and progress, so values from the previous stage
                    // never carry over.
                    this.stage = stage;
                    this.detail = detail ?? "";
                    this.progress = progress;
                }
                else
                {
                    // With a null stage only the non-null arguments change; a null here means
                    // "keep", not "clear".
                    if (detail != null)
                        this.detail = detail;
                    if (progress != null)
                        this.progress = progress;
                }
            }
            _OnUpdated();
        }
        /// <summary>
        /// IMaintenanceTask 외부에서 호출하지 말 것
        /// IMaintenanceTask가 종료되었음을 의미한다.
        /// 정상 종료하거나, 예외 처리에 의해 중단되었을 수 있다.
        /// </summary> 
        public void SetComplete()
        {
            // Releases far more permits than there will be waiters, so every current and later
            // WaitForComplete call gets through.
            completed.Release(int.MaxValue);
        }
        /// <summary>
        /// IMaintenanceTask가 종료될 때까지 기다린다.
        /// maintenance 상황 중 종료되었으면 예외를 발생시킨다.
        /// </summary> 
        public async Task WaitForComplete(CancellationToken cancellationToken)
        {
            await completed.WaitAsync(cancellationToken);
            // Completion without SetAvailable means the task stopped during maintenance, so the
            // waiter gets an exception.
            if (!isAvailable)
                throw new Exception();
            // The permit is handed back so the count never falls to zero for later waiters.
            completed.Release(1);
        }
    }
}
