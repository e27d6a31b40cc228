/*
 * Equality operators for queries, with Equal as the default value.
 */
namespace CYLAREX.EDIUS.Hub
{
    public enum QueryOpe 
    { 
        Equal, 
        NotEqual 
    }
}
