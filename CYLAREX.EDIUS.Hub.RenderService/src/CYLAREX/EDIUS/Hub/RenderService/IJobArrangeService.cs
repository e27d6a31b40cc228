/*
 * Declares the steps applied to a Job: checking and performing cancellation, initial setup and
 * logging, validating parameters, checking whether a state change is allowed, logging a transition
 * from an original to a current State, arranging segments across that transition, and building a
 * patch that reverts a state.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.JsonPatch;

namespace CYLAREX.EDIUS.Hub.RenderService
{ 
    public interface IJobArrangeService
    {
        bool CanCancelJob(Job job);
        void CancelJob(Job job);
        void MakeupInitialJob(Job job, bool isHubServer = false);
        bool ValidationJobParameter(Job job);
        bool CanChangeJobState(IBatchContext<Job> context, Job job, State prevState, bool isHubServer = false);
        bool AddInitialLog(Job job);
        bool VerifyStateTransitionAndAddLog(Job job, State original, State current);
        void ArrangeSegments(Job job, State original, State current);
        JsonPatchDocument<Job> RevertJobStateFrom(State prevState);
    }

}
