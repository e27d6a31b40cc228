/*
 * Converts a Job model to and from a Couchbase Lite dictionary through two delegates, SetModel for
 * writing and GetModel for reading. Nested models such as progress, result and source go through
 * their own converters via ctx. A factory finds converters by type name. Priority and elapsed time
 * are normalised on the way back in.
 */
using System;
using System.Text;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.CBL;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class JobCBLConverter : IIDRevHolderCBLConverter<Job>
    {

        public JobCBLConverter()
        {
            // Each key written here should be read back under the same name in GetModel, or that
            // value is lost on a round trip.
            SetModel = (dict, m, _, ctx) => dict
                    .SetEnum("docType", RenderServiceDocType.Job)
                    .SetOrRemove("jobName", m?.jobName)
                    .SetJsonElement("labels", m?.labels)
                    .SetOrRemove("priority", (int)m?.priority)
                    .SetOrRemoveEnum("state", m?.state)
                    .SetOrRemove("progress", m?.progress?.ToCBLDictionary(ctx))
                    .SetOrRemove("remote", m?.remote)
                    .SetOrRemove("comments", m?.comments)
                    .SetOrRemove("sentBy", m?.sentBy)
                    .SetOrRemove("sentFrom", m?.sentFrom)
                    .SetOrRemove("processBy", m?.processBy)
                    .SetOrRemove("startTime", m?.startTime)
                    .SetOrRemove("endTime", m?.endTime)
                    .SetOrRemove("elapsedTime", m?.elapsedTime?.ToString())
                    .SetOrRemove("result", m?.result?.ToCBLDictionary(ctx))
                    .SetOrRemove("channel", m?.channel)
                    .SetOrRemoveList("logs", m?.logs, ctx)
                    .SetOrRemove("contextId", m?.contextId)
                    .SetOrRemoveEnum("actionIfDestinationExists", m?.actionIfDestinationExists)
                    .SetOrRemove("deleteSource", m?.deleteSource)
                    .SetOrRemove("deleteDestinationOnFailure", m?.deleteDestinationOnFailure)
                    .SetOrRemoveList("destinations", m?.destinations, ctx)
                    .SetOrRemove("source", m?.source?.ToCBLDictionary(ctx))
                    .SetOrRemoveList("segments", m?.segments, ctx)
                    .SetOrRemove("created", m?.created)
                    .SetOrRemove("modified", m?.modified)
                    .SetOrRemove("sleeped", m?.sleeped)
                    .SetJsonElement("reference", m?.reference)
                    ;
            // Nested dictionaries and lists are rebuilt with GetModel and GetModelList, which use
            // the same ctx that wrote them.
            GetModel = (dict, ctx) => new Job()
            {
                jobName = dict.GetString("jobName"),
                labels = dict.GetJsonElement("labels"),
                priority = FixPriorityByValue(dict.GetNullableInt("priority").Value),
                state = dict.GetNullableEnum<State>("state").Value,
                progress = dict.GetModel<Fraction>("progress", ctx),
                remote = dict.GetNullableBool("remote"),
                comments = dict.GetString("comments"),
                sentBy = dict.GetString("sentBy"),
                sentFrom = dict.GetString("sentFrom"),
                processBy = dict.GetString("processBy"),
                startTime = dict.GetNullableDateTime("startTime"),
                endTime = dict.GetNullableDateTime("endTime"),
                elapsedTime = GetElapseTime(dict.GetString("elapsedTime")),
                result = dict.GetModel<Result>("result", ctx),
                channel = dict.GetString("channel"),
                contextId = dict.GetString("contextId"),
                actionIfDestinationExists = dict.GetNullableEnum<ActionIfDestinationExists>("actionIfDestinationExists"),
                deleteSource = dict.GetNullableBool("deleteSource"),
                deleteDestinationOnFailure = dict.GetNullableBool("deleteDestinationOnFailure"),
                source = dict.GetModel<Source>("source", ctx),
                segments = dict.GetModelList<Segment>("segments", ctx),
                destinations = dict.GetModelList<Destination>("destinations", ctx),
                created = dict.GetNullableDateTime("created"),
                modified = dict.GetNullableDateTime("modified"),
                logs = dict.GetModelList<Log>("logs", ctx),
                sleeped = dict.GetNullableBool("sleeped"),
                reference = dict.GetJsonElement("reference")
            };
        }

        /// <summary>
        /// Values up to Low's number become Low, values above that up to Normal's number become
        /// Normal, and anything larger becomes High.
        /// </summary>
        private Priority FixPriorityByValue(int value)
        {
            if (value <= (int)Priority.Low)
                return Priority.Low;
            else if (value <= (int)Priority.Normal)
                return Priority.Normal;
            return Priority.High;
        }

        /// <summary>
        /// An empty or unparsable string gives null instead of throwing; for example, "01:30:00"
        /// gives 1 hour 30 minutes.
        /// </summary>
        private TimeSpan? GetElapseTime(string strTimeSpan)
        {
            if (!string.IsNullOrEmpty(strTimeSpan) && TimeSpan.TryParse(strTimeSpan, out var timespan))
                return timespan;
            return null;
        }
    }

    /// <summary>
    /// Finds a converter by naming convention: type Job resolves to
    /// CYLAREX.EDIUS.Hub.CBL.JobCBLConverter.
    /// </summary>
    public class JobCBLConverterFactory : ICBLConverterFactory
    {
        /// <summary>
        /// The name is built from the type's simple name, so Job becomes
        /// CYLAREX.EDIUS.Hub.CBL.JobCBLConverter and ExportInfo becomes
        /// CYLAREX.EDIUS.Hub.CBL.ExportInfoCBLConverter.
        /// </summary>
        public object GetConverter(Type type)
        {
            string convTypeName = $"CYLAREX.EDIUS.Hub.CBL.{type.Name}CBLConverter";
            // Type.GetType with a name that has no assembly qualifier only searches the calling
            // assembly and the core library, and it returns null when nothing is found.
            Type cblConverter = Type.GetType(convTypeName);
            if (cblConverter == null)
            {
                return null;
            }
            // The converter must have a public parameterless constructor for
            // Activator.CreateInstance to build it.
            return Activator.CreateInstance(cblConverter);
        }
    }
}
