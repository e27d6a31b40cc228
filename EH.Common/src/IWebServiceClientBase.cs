namespace CYLAREX.EDIUS.Hub
{
    public interface IWebServiceClientBase
    {
        // EHubUri  같은 프로젝트에서만 사용, base_url로 나누어 설계가 적절하지 못한 측면을 보완하기 위함
        // ex) http://192.168.137.1:8080/edius-hub/
        // 생성자의 인수로 넘겨지는 값은 /edius-hub/ 까지 포함되어 있어서 EHub 웹 서비스들의 공통의 단일 게이트웨이 역할을 하는 프로그램 경로까지 일치해야 한다.
        string BaseUrl { get; }
        /// <summary>
        /// URL for server-side multi-request calls.
        /// </summary>
        string ProxyUrl { get; }   // server side multi request
    }
}
