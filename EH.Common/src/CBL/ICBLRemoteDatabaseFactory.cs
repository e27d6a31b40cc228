/*
 * Abstracts the creation of an ICBLRemoteDatabase from a CBLRemoteConfig.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public interface ICBLRemoteDatabaseFactory
    {
        ICBLRemoteDatabase CreateRemoteDatabase(CBLRemoteConfig config);
    }
}
