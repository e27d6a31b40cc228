/*
 * Declares an empty result class that has no members, fields or behavior.
 */
namespace CYLAREX.EDIUS.Hub
{
    public class DBDataMigrationResult
    {

    }

}
