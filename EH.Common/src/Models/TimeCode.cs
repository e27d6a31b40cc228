/*
 * Holds a timecode as hour, minute, second and frame fields with its frame rate and drop-frame
 * flag.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class TimeCode
{
    public short hour { get; set; }
    public short minute { get; set; }
    public short second { get; set; }
    public short frame { get; set; }
    public Fraction? fps { get; set; }
    public short tcSystem { get; set; }
    public bool dropFrame { get; set; }
}
