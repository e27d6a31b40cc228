/*
 * Exposes a read-only blob key for any type that holds a blob.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
  public interface ICBLBlobHolder
  {
    public string BlobKey { get; }
  }
}
