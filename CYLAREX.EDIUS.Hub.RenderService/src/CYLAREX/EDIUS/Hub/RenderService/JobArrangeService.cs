/*
 * Applies the job state rules of the render service to Job objects, changing them in place and
 * returning whether a step is allowed. MakeupInitialJob fills in ids, states, channel and the
 * first log on registration, and calls AddInitialLog to do the last of these. CanCancelJob and
 * CanChangeJobState decide whether a change may happen; CanChangeJobState also counts stored jobs
 * through the batch context. VerifyStateTransitionAndAddLog then stamps times and appends a log
 * entry for the transition. ArrangeSegments cascades a cancel to segments, and RevertJobStateFrom
 * builds a patch that sets a job's state back.
 */
using Microsoft.AspNetCore.JsonPatch;
using System.Linq.Expressions;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public class JobArrangeService : IJobArrangeService
    {
        /// <summary>
        /// Job logs string when "Job registration".
        /// </summary>
        private const string LOGMESSAGE_JOBREGISTRATION = "Registration";

        /// <summary>
        /// Job logs string when "Failure".
        /// </summary>
        private const string LOGMESSAGE_FAILURE = "Failure";

        /// <summary>
        /// Job logs string when "Cancel".
        /// </summary>
        private const string LOGMESSAGE_CANCEL = "Cancel";

        /// <summary>
        /// Job logs string when "Success".
        /// </summary>
        private const string LOGMESSAGE_SUCCESS = "Success";

        /// <summary>
        /// Job logs string when "Job parameter update".
        /// </summary>
        private const string LOGMESSAGE_JOBUPDATE = "Information update";

        /// <summary>
        /// Job logs string when "Job re-registration".
        /// </summary>
        private const string LOGMESSAGE_JOBREREGISTRATION = "Re-registration";

        /// <summary>
        /// Job logs string when "Start rendering process".
        /// </summary>
        private const string LOGMESSAGE_STARTRENDERING = "Start rendering";

        /// <summary>
        /// Job logs string when "Start finishing process".
        /// </summary>
        private const string LOGMESSAGE_STARTFINISHING = "Start finishing process";

        /// <summary>
        /// Job logs string when "Job time-out".
        /// </summary>
        private const string LOGMESSAGE_TIMEOUT = "Time-out";

        /// <summary>
        /// Job logs string when "Pause".
        /// </summary>
        private const string LOGMESSAGE_JOBPAUSE = "Pause";

        /// <summary>
        /// Job logs string when "Job resumption".
        /// </summary>
        private const string LOGMESSAGE_JOBRESUMPTION = "Resumption";

        private const string LOGMESSAGE_WARNING = "Warning";

        /// <summary>
        /// Log text written by the cancelling step in VerifyStateTransitionAndAddLog when a job
        /// moves into Cancelling.
        /// </summary>
        private const string LOGMESSAGE_CANCELLING = "Cancelling";

        /// <summary>
        /// Check whether job cancellation is possible.
        /// </summary>
        /// <param name="job"></param>
        /// <returns>True if you can change.</returns>
        public bool CanCancelJob(Job job)
        {
            // Waiting, Loading, InProgress, Pause, Resuming and Pending can be cancelled; any
            // other state, such as Finishing or Cancelled, returns false.
            switch (job.state)
            {
                case State.Waiting: //Queueing
                case State.Loading: //Ready
                case State.InProgress: //Render
                case State.Pause: //Paused
                case State.Resuming: //Resuming
                case State.Pending: //TimerWaiting
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Do cancel job (Change job status).
        /// </summary>
        /// <param name="job"></param>
        public void CancelJob(Job job)
        {
            // Loading, InProgress and Pause pass through Cancelling; every other state is set
            // straight to Cancelled. This method does not call CanCancelJob, so a Finished job
            // passed in also becomes Cancelled.
            if (job.state == State.Loading || job.state == State.InProgress || job.state == State.Pause) //Ready, render or paused
                job.state = State.Cancelling;
            else
                job.state = State.Cancelled;
        }

        /// <summary>
        /// Make initialize job when register first.
        /// </summary>
        /// <param name="job">Register job</param>
        public void MakeupInitialJob(Job job, bool isHubServer)
        {
            // A caller-supplied id is kept; only a null or empty id gets a new GUID in "N" format
            // (32 hex digits, no hyphens).
            if (string.IsNullOrEmpty(job.id))
            {
                job.id = Guid.NewGuid().ToString("N");
            }

            // Any state other than Pending is reset to Waiting, so a job registered as InProgress
            // starts queued.
            if (job.state != State.Pending) //Waiting
            {
                job.state = State.Waiting;
            }

            if (job.destinations != null && job.destinations.Any())
            {
                foreach (var dest in job.destinations)
                {
                    if (string.IsNullOrEmpty(dest.destinationId))
                    {
                        dest.destinationId = Guid.NewGuid().ToString("N");
                    }
                }
            }

            // Segments follow the same rules as the job: a missing segmentId is generated, and the
            // state becomes Waiting unless it is Pending.
            if (job.segments != null && job.segments.Any())
            {
                foreach (var seg in job.segments)
                {
                    if (string.IsNullOrEmpty(seg.segmentId))
                    {
                        seg.segmentId = Guid.NewGuid().ToString("N");
                    }

                    if (seg.state != State.Pending)
                    {
                        seg.state = State.Waiting;
                    }
                }
            }
            
            // A blank or whitespace channel defaults to "User"; CanChangeJobState later matches
            // paused jobs by this value.
            if (string.IsNullOrEmpty(job.channel) || string.IsNullOrWhiteSpace(job.channel))
            {
                job.channel = "User";
            }

            //Job executed on Hub Server
            if (isHubServer)
            {
                // On a hub server remote becomes true unless it was explicitly false. For example,
                // null becomes true and false stays false.
                if (!(job.remote.HasValue && job.remote == false))
                {
                    job.remote = true;
                }
            }

            //Add initial Log
            AddInitialLog(job);
        }

        /// <summary>
        /// Decide whether state transition is possible.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="job">job information after update</param>
        /// <param name="prevState">Previous state</param>
        public bool CanChangeJobState(IBatchContext<Job> context, Job job, State prevState, bool isHubServer)
        {
            // Determine the Sleep state of the segment and then determine if it can be updated.
            if (job.sleeped.HasValue)
            {
                // A sleeping job that was paused may not go to Resuming, Waiting, Loading or
                // InProgress. Together with the next check, it may only reach Finishing, Finished
                // or Error.
                if (job.sleeped.Value == true && prevState == State.Pause)
                {
                    if (job.state == State.Resuming
                        || job.state == State.Waiting
                        || job.state == State.Loading
                        || job.state == State.InProgress)
                        return false; //Error: There is no pause information in the incoming job or segment.
                }
            }

            // Leaving Pause is only allowed toward Finishing, Finished, Error, Waiting or
            // Resuming; any other target, Cancelling and Cancelled included, returns false.
            if (prevState == State.Pause && job.state != State.Finishing && job.state != State.Finished 
                && job.state != State.Error && job.state != State.Waiting && job.state != State.Resuming)
            {
                return false; //Error: There is no pause information in the incoming job or segment.
            }

            if (job.state == State.Pause && !isHubServer)
            {
                // Determine if a Pause condition has occurred.
                var channel = job.channel;

                // Matches documents whose state field equals the pause log text and whose channel
                // equals this job's channel.
                var q = new ParameterSet()
                {
                    query = new Combination()
                    {
                        ope = Operator.And,
                        children = new List<Operation>()
                        {
                            new Condition { name = "state", ope = Operator.Eq, value = LOGMESSAGE_JOBPAUSE.ObjectToJsonElement()},
                            new Condition { name = "channel", ope = Operator.Eq, value = channel.ObjectToJsonElement()},
                        }
                    }
                };
                var nCount = context.CountDocument(q);

                // One match is enough to refuse, so outside the hub server at most one matching
                // paused job exists per channel.
                if (nCount >= 1)
                {
                    return false; // Error: Pause condition already occurred.
                }
            }
            else
            {
                // Outside the non-hub Pause case, a job that ended as Finished, Error or Cancelled
                // may not go to Resuming.
                if (prevState == State.Finished || prevState == State.Error || prevState == State.Cancelled)
                {
                    if (job.state == State.Resuming)
                    {
                        return false; //Error: These statuses can't move "Resuming".
                    }
                }
            }
            return true; // Job changeable
        }

        /// <summary>
        /// Add first log when job is created.
        /// </summary>
        /// <param name="job"></param>
        public bool AddInitialLog(Job job)
        {
            // The log list is replaced, not appended to, so any logs sent in with the job are
            // discarded.
            job.logs = new List<Log>();
            job.created = DateTime.UtcNow; //Job creation date

            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_JOBREGISTRATION, dateTime = job.created});
            return true;
        }

        /// <summary>
        /// Check job state transition and add log info.
        /// </summary>
        /// <param name="job">job information after update</param>
        /// <param name="original">original state</param>
        /// <param name="current">current state</param>
        /// <returns>true if you can change.</returns>
        public bool VerifyStateTransitionAndAddLog(Job job, State original, State current)
        {
            // Taken once so the start time, end time and log entry written in one call all carry
            // the same timestamp.
            DateTime nowDateTime = DateTime.UtcNow;
            // failure
            Func<bool> failure = () =>
            {
                // A zero or negative denominator counts as 0 progress. For example, 3/4 gives 0.75
                // and 4/4 gives 1.0.
                double progress = job.progress.denominator > 0 ? ((job.progress.numerator * 1.0) / job.progress.denominator) : 0;
                // Reporting Finished below full progress is turned into Error. For example,
                // Finished with progress 3/4 sets state to Error and logs Failure; 0/0 is handled
                // the same way.
                if (current == State.Finished && progress < 1.0)
                {
                    job.state = State.Error;
                    job.logs.Add(new Log { category = LogCategory.Error, content = LOGMESSAGE_FAILURE, dateTime = nowDateTime});
                    return true;
                }
                else 
                {
                    // Error logs Failure and Finished at full progress logs Success. A result
                    // message is appended, as in "Success : done".
                    var log = current != State.Finished? //Determine success or failure
                        new Log { category = LogCategory.Error, content = LOGMESSAGE_FAILURE, dateTime = nowDateTime}
                        : new Log { category = LogCategory.Success, content = LOGMESSAGE_SUCCESS, dateTime = nowDateTime};

                    // update result message
                    if (job.result?.message != null)
                        log.content = $"{log.content} : {job.result.message}";

                    job.logs.Add(log);
                    return true;
                }
            };

            // cancel
            Func<bool> cancel = () =>
            {
                // Cancel stamps endTime even if the end-time rule below already set it; the value
                // is the same nowDateTime.
                job.endTime = nowDateTime;
                job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_CANCEL, dateTime = nowDateTime});
                return true;
            };

            //cancelling
            Func<bool> cancelling = () =>
            {
                job.endTime = nowDateTime;
                job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_CANCELLING, dateTime = nowDateTime});
                return true;
            };

            Func<bool> warning = () =>
            {
                // Used when a Waiting job is asked to cancel: the state is forced from Cancelling
                // to Cancelled and logged as Cancel, because nothing is running to wind down.
                job.state = State.Cancelled;
                job.endTime = nowDateTime;
                job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_CANCEL, dateTime = nowDateTime});
                return true;
            };

            //Job startTime setting
            if (original != State.Loading && current == State.Loading)
            {
                // startTime is set only on entry into Loading, so a save that stays in Loading
                // keeps the first start time.
                job.startTime = nowDateTime;
            }

            //Job endTime setting
            if (original != State.Finished && original != State.Cancelled && original != State.Error &&
                (current == State.Finished || current == State.Cancelled || current == State.Error))
            {
                // endTime is set only when a job enters Finished, Cancelled or Error from another
                // state; moving between these end states keeps the first end time.
                job.endTime = nowDateTime;
            }

            //logs == null
            if (job.logs == null)
            {
                // The log list is created before the switch because every branch and the lambdas
                // above append to it. The start and end times above are already written even if
                // the method then returns false.
                job.logs = new List<Log>();
            }

            // Each allowed pair of original and current state returns true after its log entry;
            // pairs not listed fall through to false. This includes the same state on both sides,
            // such as Waiting to Waiting.
            switch (original)
            {
                case State.Pending:
                    // Pending to Waiting is allowed without adding a log entry.
                    if (current == State.Waiting)
                        return true;
                    break;
                case State.Waiting:
                    if (current == State.Loading)
                        return true;
                    else if (current == State.Cancelling)
                        return warning();
                    else if (current == State.Cancelled)
                        return cancel();
                    break;
                case State.Loading: //Ready
                    switch (current)
                    {
                        case State.Waiting: //Queueing
                            // Returning to Waiting from Loading, InProgress or Pause counts as a
                            // time-out: progress is reset to 0/1, times and processBy are cleared,
                            // and an error log is added.
                            job.progress.numerator = 0;
                            job.progress.denominator = 1;
                            job.startTime = null;
                            job.endTime = null;
                            job.processBy = "";
                            job.logs.Add(new Log { category = LogCategory.Error, content = LOGMESSAGE_TIMEOUT, dateTime = nowDateTime});
                            return true;
                        case State.InProgress: //Render
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTRENDERING, dateTime = nowDateTime});
                            return true;
                        case State.Finishing: //Finishing
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTFINISHING, dateTime = nowDateTime});
                            return true;
                        case State.Error: //Failure
                        case State.Finished: //Finished
                            return failure();
                        case State.Cancelling: //Cancelling
                            return cancelling();
                        case State.Cancelled: //Cancelled
                            return cancel();
                        case State.Pause:
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_JOBPAUSE, dateTime = nowDateTime});
                            return true;
                        default:
                            break;
                    }
                    break;
                case State.InProgress: //Render
                    switch (current)
                    {
                        case State.Waiting:
                            job.progress.numerator = 0;
                            job.progress.denominator = 1;
                            job.startTime = null;
                            job.endTime = null;
                            job.processBy = "";
                            job.logs.Add(new Log { category = LogCategory.Error, content = LOGMESSAGE_TIMEOUT, dateTime = nowDateTime});
                            return true;
                        case State.Finishing: //Finishing
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTFINISHING, dateTime = nowDateTime});
                            return true;
                        case State.Error: //Failure
                        case State.Finished: //Finished
                            return failure();
                        case State.Cancelled: //Cancelled
                            return cancel();
                        case State.Cancelling: //Cancelling
                            return cancelling();
                        case State.Pause: //Pause
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_JOBPAUSE, dateTime = nowDateTime});
                            return true;
                        default:
                            break;
                    }
                    break;
                case State.Finished: //Finished
                case State.Cancelled: //Cancelled
                case State.Error: //Failure
                    switch (current)
                    {
                        case State.Waiting:
                            job.progress.numerator = 0;
                            job.progress.denominator = 1;
                            job.startTime = null;
                            job.endTime = null;
                            job.processBy = "";
                            // Re-registration from an end state also resets created, so the job is
                            // stamped as newly created at nowDateTime.
                            job.created = nowDateTime;
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_JOBREREGISTRATION, dateTime = nowDateTime});
                            return true;
                        case State.Cancelled:
                            return cancel();
                        default:
                            break;
                    }
                    break;
                case State.Cancelling :
                    switch (current)
                    {
                        case State.Cancelled: //Cancelled
                            return cancel();
                        case State.Error: //Failure
                            // A cancelling job that reports Error is logged with a fixed
                            // invalid-job message instead of the result message.
                            job.logs.Add(new Log { category = LogCategory.Error, content = $"Failure : Determined invalid job.", dateTime = nowDateTime});
                            return true;
                        default:
                            break;
                    }
                    break;
                case State.Finishing: //Finishing
                    switch (current)
                    {
                        case State.Finished: //Finished
                            return failure();
                        case State.Error: //Failure
                            // If result or its message is null, the entry reads "Failure : " with
                            // nothing after it.
                            job.logs.Add(new Log { category = LogCategory.Error, content = "Failure : " + job.result?.message, dateTime = nowDateTime});
                            return true;
                        default:
                            break;
                    }
                    break;
                case State.Pause: //Pause
                    switch (current)
                    {
                        case State.Waiting: //Queueing
                            job.progress.numerator = 0;
                            job.progress.denominator = 1;
                            job.startTime = null;
                            job.endTime = null;
                            job.processBy = "";
                            job.logs.Add(new Log { category = LogCategory.Error, content = LOGMESSAGE_TIMEOUT, dateTime = nowDateTime});
                            return true;
                        case State.Finishing: //Finishing
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTFINISHING, dateTime = nowDateTime});
                            return true;
                        case State.Error: //Failure
                            job.logs.Add(new Log { category = LogCategory.Error, content = "Failure : " + job.result?.message, dateTime = nowDateTime});
                            return true;
                        case State.Finished: //Finished
                            return failure();
                        case State.Cancelled: //Cancelled
                            return cancel();
                        case State.Cancelling: //Cancelling
                            return cancelling();
                        case State.Resuming: //Resuming
                            // Pause may resume only through Resuming; going from Pause straight to
                            // InProgress or Loading is not listed and returns false.
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_JOBRESUMPTION, dateTime = nowDateTime});
                            return true;
                        default:
                            break;
                    }
                    break;
                case State.Resuming: //Resuming
                    switch (current)
                    {
                        case State.Finishing: //Finishing
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTFINISHING, dateTime = nowDateTime});
                            return true;
                        case State.Error: //Failure
                            job.logs.Add(new Log { category = LogCategory.Error, content = "Failure : " + job.result?.message, dateTime = nowDateTime});
                            return true;
                        case State.Finished: //Finished
                            return failure();
                        case State.Loading: //Ready
                            // Resuming to Loading is allowed without adding a log entry.
                            return true;
                        case State.InProgress:
                            job.logs.Add(new Log { category = LogCategory.Success, content = LOGMESSAGE_STARTRENDERING, dateTime = nowDateTime});
                            return true;
                        case State.Cancelling:
                            return cancelling();
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Reached for any transition not handled above; no log was added, but the time and
            // log-list updates above still apply.
            return false; //Job addLog false
        }


        /// <summary>
        /// Check job and segments's property.
        /// </summary>
        /// <param name="job">job information</param>
        /// <returns>true if you can change.</returns>
        public bool ValidationJobParameter(Job job)
        {
            // Check source
            if (job.source == null)
            {
                // Only source is checked; segments and other fields are not examined.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Judge exchange of segments and update.
        /// </summary>
        /// <param name="job">job info</param>
        /// <param name="original">original state</param>
        /// <param name="current">new state</param>
        public void ArrangeSegments(Job job, State original, State current)
        {
            // Acts only when the state actually changes into Cancelled. Segments in Finished,
            // Cancelled or Error keep their state, and the rest become Cancelled.
            if (original != current && current == State.Cancelled)
            {
                if (job.segments != null && job.segments.Any())
                    job.segments.ForEach( x => {
                        if (x.state != State.Finished && x.state != State.Cancelled && x.state != State.Error)
                            x.state = State.Cancelled;
                    });
            }
        }

        /// <summary>
        /// Create a patch document for rollback of the Job when the child job is re-registered.
        /// </summary>
        /// <param name="prevState">State before state transition</param>
        /// <returns>The patch document to be reverted</returns>
        public JsonPatchDocument<Job> RevertJobStateFrom(State prevState)
        {
            // Replace returns the same patch document, so each branch returns a patch holding one
            // replace operation on state.
            JsonPatchDocument<Job> patch = new JsonPatchDocument<Job>();

            switch (prevState)
            {
                // Cancelling rolls back to Cancelled, Finishing to Error, and any other state to
                // Waiting.
                case State.Cancelling:
                    return patch.Replace(x => x.state, State.Cancelled);
                case State.Finishing:
                    return patch.Replace(x => x.state, State.Error);
                default:
                    return patch.Replace(x => x.state, State.Waiting);
            }
        }
    }
}
