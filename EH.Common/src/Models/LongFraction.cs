/*
 * Holds a numerator and denominator as 64-bit integers, with no comparison or copy helpers.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class LongFraction
{
    public long numerator { get; set; }
    public long denominator { get; set; }
}
