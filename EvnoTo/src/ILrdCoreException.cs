using System;

/// <summary>
/// An error raised by the native core during a call; the proxy that made the call throws it once
/// the call has returned.
/// </summary>
public class ILrdCoreException : Exception {
  public ILrdCoreException(string message) : base(message) {
  }
}
