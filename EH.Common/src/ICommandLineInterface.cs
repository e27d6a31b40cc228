namespace CYLAREX.EDIUS.Hub
{
    public interface ICommandLineInterface
    {
        // 커맨드 라인 옵션들을 반환
        // Generic Host에서는 command line 을 지원해서 IConfiguration 에 그것이 자동으로 들어가는데,
        // CYLAREX.EDIUS.Hub.AssetService 프로젝트에서 구현한 것은 GenericHost를 사용하지 않기 때문에
        // command line 옵션들을 따로 넘겨줘야 하기 때문에 그것을 반환하기 위해 만들어진 인터페이스이다.
        string[] GetCommandLineArgs();
    }
}
