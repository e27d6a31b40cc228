/*
 * Builds and checks queue jobs: it sets up a newly registered job, applies partial updates with a
 * state-log trail, checks required JSON content keys against schemas, approves state transitions
 * and builds recovery updates for stuck jobs. The caller is expected to call MakeupInitialJob at
 * registration and to check a transition with VerifyStateTransition before applying it with
 * UpdateJob. RevertJobStateFrom returns an UpdateJob meant to be fed back through UpdateJob.
 * GetStateMessage supplies the default log text whenever a caller gives no message.
 */
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.QueueService
{
    public class JobArrangeService : IJobArrangeService
    {
        /// <summary>
        /// Keeps any id and created time the caller already set, but always replaces the log list
        /// with a single Waiting entry; the state field itself is not assigned here.
        /// </summary>
        public void MakeupInitialJob(QueueJob job, IDateTimeService dateTimeService)
        {
            if (job.id == null)
            {
                job.id = Guid.NewGuid().ToString("N");
            }
            job.created ??= dateTimeService.UtcNow;

            job.logs = new List<QueueJobLog>() { new QueueJobLog() { state = QueueJobState.Waiting, message = GetStateMessage(QueueJobState.Waiting) } };
        }

        /// <summary>
        /// Only non-null fields of the update are applied, so a progress-only update leaves state,
        /// logs and contents untouched.
        /// </summary>
        public void UpdateJob(QueueJob job, UpdateJob updateJob, IDateTimeService dateTimeService)
        {
            if (updateJob.progress != null)
            {
                job.progress = updateJob.progress;
            }

            if (updateJob.state != null)
            {
                // Cancelling a job that never started skips Cancelling and goes straight to
                // Cancelled; in that case the log gets this entry and also the general one below,
                // both tagged Cancelling.
                if (job.state == QueueJobState.Waiting && updateJob.state == QueueJobState.Cancelling)
                {
                    job.state = QueueJobState.Cancelled;
                    job.logs ??= new List<QueueJobLog>();
                    job.logs.Add(new QueueJobLog() { state = (QueueJobState)updateJob.state, message = string.IsNullOrEmpty(updateJob.message) ? GetStateMessage(QueueJobState.Cancelled) : updateJob.message });
                }
                else
                {
                    job.state = (QueueJobState)updateJob.state;
                }

                job.logs ??= new List<QueueJobLog>();
                // If no message is given, the default text comes from GetStateMessage, which
                // returns null for states it does not map.
                job.logs.Add(new QueueJobLog() { state = (QueueJobState)updateJob.state, message = string.IsNullOrEmpty(updateJob.message) ? GetStateMessage((QueueJobState)updateJob.state) : updateJob.message });
            }

            if (updateJob.contents != null)
            {
                job.contents = updateJob.contents;
            }
        }

        /// <summary>
        /// Collects every missing key before throwing, so one exception lists all problems, each on
        /// its own line.
        /// </summary>
        public void Validation(QueueJob job, List<QueueSchema> schemas)
        {
            var requiredField = schemas.Where(x => x.required == true).ToList();
            // Nested rules are checked only when the parent key is present in the contents; an
            // absent parent is reported only if the parent itself is required.
            var objects = schemas.Where(x => x.properties != null && x.properties.Any(c => c.required == true)).Select(x => new
            {
                data = x,
                properties = x.properties.Where(c => c.required == true).ToList(),
            })
            .ToList();


            List<string> missingFields = new List<string>();

            // With null contents every required top-level key is missing, and no parent key is
            // present for the nested rules.
            if (job.contents == null)
            {
                missingFields.AddRange(requiredField.Select(x => x.key));
            }
            else
            {
                requiredField.ForEach(x =>
                {
                    if (!job.contents!.Value.TryGetProperty(x.key, out _))
                    {
                        missingFields.Add(x.key);
                    };
                });

                objects.ForEach(s =>
                {
                    if (job.contents!.Value.TryGetProperty(s.data.key, out var element))
                    {
                        s.properties.ForEach(x =>
                        {
                            // Objects and arrays are checked; any other kind, such as a string or
                            // number, counts as missing the child key.
                            if (element.ValueKind == JsonValueKind.Object)
                            {
                                if (!element.TryGetProperty(x.key, out _))
                                {
                                    missingFields.Add(s.data.key + '.' + x.key);
                                }
                            }
                            else if (element.ValueKind != JsonValueKind.Array)
                            {
                                missingFields.Add(s.data.key + '.' + x.key);
                            }
                            else
                            {
                                // array
                                var arr = element.EnumerateArray().ToList();
                                // Each array element is checked separately, so the same path can
                                // be listed more than once: for key "a" with required child "b",
                                // contents {"a":[{"b":1},{},5]} reports "a.b" twice. An empty
                                // array reports nothing.
                                arr.ForEach(y =>
                                {
                                    if (y.ValueKind == JsonValueKind.Object)
                                    {
                                        if (!y.TryGetProperty(x.key, out _))
                                        {
                                            missingFields.Add(s.data.key + '.' + x.key);
                                        }
                                    }
                                    else
                                    {
                                        missingFields.Add(s.data.key + '.' + x.key);
                                    }
                                });
                            }
                        });
                    }
                });
            }

            if (missingFields.Any())
            {
                throw new EHubException(EHubError.InvalidArg, "Required fields were missing in the contents.\r\nMissing fields:\r\n" + missingFields.Aggregate((r, c) => r + "\r\n" + c));
            }
        }

        /// <summary>
        /// Finished, Cancelled and Error fall to the default case and allow no further transition;
        /// staying in the same state is also rejected.
        /// </summary>
        public bool VerifyStateTransition(QueueJobState newState, QueueJobState prevState)
        {
            switch (prevState)
            {
                case QueueJobState.Waiting:
                    return newState == QueueJobState.InProgress || newState == QueueJobState.Cancelling || newState == QueueJobState.Cancelled;
                case QueueJobState.InProgress:
                    return newState == QueueJobState.Error || newState == QueueJobState.Finished || newState == QueueJobState.Cancelling || newState == QueueJobState.Waiting;
                case QueueJobState.Cancelling:
                    return newState == QueueJobState.Cancelled || newState == QueueJobState.Finished || newState == QueueJobState.Error;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Cancelling jobs are finished as Cancelled rather than retried; every other state goes
        /// back to Waiting with progress reset to 0/1.
        /// </summary>
        public UpdateJob RevertJobStateFrom(QueueJobState prevState)
        {
            UpdateJob work;
            switch (prevState)
            {
                case QueueJobState.Cancelling:
                    work = new UpdateJob()
                    {
                        state = QueueJobState.Cancelled,
                        message = $"Cancel job because job was stuck as Cancelling.",
                    };
                    break;
                default:
                    work = new UpdateJob()
                    {
                        state = QueueJobState.Waiting,
                        progress = new Fraction() { denominator = 1, numerator = 0 },
                        message = $"Revert job because job was stuck.",
                    };
                    break;
            }

            return work;
        }



        #region Local
        private string GetStateMessage(QueueJobState value)
        {
            switch (value)
            {
                case QueueJobState.Waiting:
                    return "Registered";
                case QueueJobState.InProgress:
                    return "Start Process";
                case QueueJobState.Cancelling:
                    return "Cancelling Process";
                case QueueJobState.Finished:
                    return "Finish Process";
                case QueueJobState.Cancelled:
                    return "Finish Cancelling Process";
                case QueueJobState.Error:
                    return "Failed Process";
                default:
                    return null;
            }
        }
        #endregion
    }
}
