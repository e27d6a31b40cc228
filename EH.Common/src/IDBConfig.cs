/*
 * Lets callers switch the database's file logging on or off.
 */
namespace CYLAREX.EDIUS.Hub
{
    public interface IDBConfig
    {
        void EnableFileLogging(bool enabled);
    }
}
