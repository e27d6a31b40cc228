using CYLAREX.EDIUS.Hub.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub
{
    public interface IMaintenanceStatus
    {
        bool IsAvailable { get; }  // 서비스가 사용 가능한지의 여부
        string UnavailableReason { get; }  // 서비스가 사용 불가일 경우, 그 이유

        // 서비스 읽기 전용 상태 정보
        ServiceStatus GetServiceStatus();

        // since 값이 없거나 오래되었으면 즉시 반환, 최근이면 timeout을 기다려 새로운 since 반환
        Task<ServiceStatus> GetServiceStatusAsync(string since, int timeout, CancellationToken cancellationToken);

        void SetAvailable();  // 서비스를 사용가능한 상태로 만든다.

        // 진행상태를 업데이트
        void UpdateStatus(string stage = null, string detail = null, Fraction progress = null);
                             
        void SetComplete();  // 서비스 상태의 변경이 완료되었음을 알림

        /// <summary>
        /// 서비스 상태의 변경이 완료되었을때까지 기다린다.
        /// </summary>
        Task WaitForComplete(CancellationToken cancellationToken);
    }
}
