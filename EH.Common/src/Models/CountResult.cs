/*
 * Carries a single total count, serialized as the property total.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class CountResult
{
    public int total { get; set; }
}
