/*
 * Returns a new CBLRemoteDatabase for each config passed in.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLRemoteDatabaseFactory : ICBLRemoteDatabaseFactory
    {
        public ICBLRemoteDatabase CreateRemoteDatabase(CBLRemoteConfig config)
        {
            return new CBLRemoteDatabase(config);
        }
    }
}
