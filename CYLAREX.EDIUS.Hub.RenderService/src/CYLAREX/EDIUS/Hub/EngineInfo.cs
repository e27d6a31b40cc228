/*
 * Describes a render engine by name and update time with the jobs it holds, each with id, queue
 * and update time; clone returns DeepCloneViaJson of itself and can be overridden.
 */
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;

namespace CYLAREX.EDIUS.Hub
{
    public class JobContext
    {
        public DateTime updated { get; set; }
        public string jobId { get; set; }
        public string queueName { get;  set; }
    }
    public class EngineInfo
    {
        public string name { get; set; }
        public DateTime updated { get; set; }
        public List<JobContext> jobContexts { get; set; }
        public virtual EngineInfo clone()
        {
            return this.DeepCloneViaJson();
        }
    }
}
