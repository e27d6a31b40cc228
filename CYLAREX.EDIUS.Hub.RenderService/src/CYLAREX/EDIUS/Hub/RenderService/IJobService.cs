/*
 * Asynchronous job operations keyed by string id: listing, counting, get, put, post, delete, JSON
 * Patch updates, cancellation, notification, and a search driven by a ParameterSet. RequestJobs
 * takes engine and channel strings, a filter and an optional maximum count.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    public interface IJobService
    {
        /// <summary>
        /// startAt and maxResults are nullable, so callers can leave out either paging bound.
        /// </summary>
        Task<List<Job>> GetJobs(string filter, string orderBy, int? startAt, int? maxResults);
        Task<int> GetJobsCount(string filter);
        Task<Job> GetJob(string id);
        Task PutJob(string id, Job job);
        Task PostJobs(IEnumerable<Job> jobs);
        Task<Job> PostJob(Job job);
        Task DeleteJob(string id);
        Task PatchJob(string id, JsonPatchDocument<Job> patch);
        Task<List<Job>> RequestJobs(string engine, string channel, string filter, int? maxCount);
        Task CancelJob(string id);
        Task CancelJobs(IEnumerable<string> ids);
        Task<NotifyResponse> NotifyJob(string id);
        Task<JobSearchResult> PostSearchJobs(ParameterSet filter);
    }
}
