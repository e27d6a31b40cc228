/*
 * A base for change publishers. Subclasses override logger and changeBuffer, and PushChanges
 * buffers changes, then logs them at Debug.
 */
using System.Text.Json;

using CYLAREX.EDIUS.Hub.Repository;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.AssetStore;

public class ChangeNotifyHelper
{
    protected virtual ILogger logger { get; }
    protected virtual IChangeBuffer changeBuffer { get; }

    protected void PushChanges(IList<Change> changes)
    {
        changeBuffer.Push(changes);
        logger.LogChanges(LogLevel.Debug, changes);
    }
}
