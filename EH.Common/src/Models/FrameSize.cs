/*
 * Stores a width and height pair that compares both fields and copies into a new instance.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class FrameSize : IDeepEquatable<FrameSize>, IDeepCloneable<FrameSize>
{
    public int width { get; set; }
    public int height { get; set; }

    public bool DeepEquals(FrameSize? v)
    {
        return width == v.width && height == v.height;
    }

    public FrameSize DeepClone()
    {
        return new() { width = width, height = height };
    }
}
