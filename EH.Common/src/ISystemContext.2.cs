namespace CYLAREX.EDIUS.Hub
{
    public interface ISystemContext
    {
        // Related with x-originator-id
        bool IsRunningOnHubServer();

        // FLX-2096, ignore x-originator-id when sending response to ASSET SVC
        bool IsRunningOnFrameLightX();
    }
}
