namespace CYLAREX.EDIUS.Hub
{
    public interface ISystemContext
    {
        // Related with x-originator-id
        bool IsRunningOnHubServer();

        // Ignore x-originator-id when sending response to ASSET SVC
        bool IsRunningOnFrameLightX();
    }
}
