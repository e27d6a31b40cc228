/*
 * Decides which of a local and a remote copy of a Job wins when they differ. The side chosen by
 * isHubserver is treated as the server's authoritative copy.
 */
using CYLAREX.EDIUS.Hub.Models;
namespace CYLAREX.EDIUS.Hub;

public static class ResolveJobConflictExtension
{
    public static Job ResolveConflict(this Job localJob, Job remoteJob, bool isHubserver)
    {
         // On the hub server, a null local job gives null and a null remote job gives the local
         // one. Elsewhere it is the reverse, so a client adopts the remote job. If both are null,
         // the result is null.
         if (localJob == null)
        {
            return isHubserver ? null : remoteJob;
        }
        else if (remoteJob == null)
        {
            return isHubserver ? localJob : null;
        }
        return ResolveJobConflict(localJob, remoteJob, isHubserver);
    }

    private static Job ResolveJobConflict(Job localJob, Job remoteJob, bool isHubServer)
    {
        // The server's copy is the local one on the hub and the remote one elsewhere.
        Job serverObj = isHubServer ? localJob : remoteJob;
        Job otherObj = isHubServer ? remoteJob : localJob;

        if (serverObj.state == otherObj.state && serverObj.priority == otherObj.priority)
        {
            // No conflicts
            return serverObj;
        }

        if (serverObj.state == State.Finished
            || serverObj.state == State.Cancelled
            || serverObj.state == State.Error)
        {
            // Preserve result states.
            return serverObj;
        }

        // For example, if the server is InProgress and the other copy is Pause, the other copy is
        // returned, letting the pause request through.
        if (serverObj.state == State.InProgress || serverObj.state == State.Loading)
        {
            // Let the user stop the job in progress.
            if (otherObj.state == State.Pause
                || otherObj.state == State.Resuming
                || otherObj.state == State.Cancelling)
            {
                return otherObj;
            }
        }

        if (serverObj.state != otherObj.state)
        {
            // Preserve Server's state.
            return serverObj;
        }

        // States are equal at this point, so a differing priority returns the whole other copy.
        if (serverObj.priority != otherObj.priority)
        {
            // Preserve local version's priority
            return otherObj;
        }

        // No critical conflicts.
        return serverObj;
    }
}
