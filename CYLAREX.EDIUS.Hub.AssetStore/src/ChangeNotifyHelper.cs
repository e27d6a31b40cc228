/*
 * Gives derived services one step that pushes a change list to the change buffer and then logs it
 * at debug level.
 */
using EH.Models;
using Microsoft.Extensions.Logging;

namespace CYLAREX.EDIUS.Hub
{
  public class ChangeNotifyHelper
  {
    protected virtual ILogger logger { get; }
    protected virtual IChangeBuffer changeBuffer { get; }

    protected void PushChanges(IList<Models.Change> changes)
    {
      changeBuffer.Push(changes);
      logger.LogChanges(LogLevel.Debug, changes);
    }
  }
}
