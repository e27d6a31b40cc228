/*
 * Generic asynchronous create, read, update and delete for RenderServiceDocument subtypes keyed by
 * Guid: queries by text filter and order with optional paging, get, replace, create, delete and
 * JSON Patch updates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.JsonPatch;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.RenderService
{ 
    public interface IModelService<T> where T: RenderServiceDocument
    {
        Task<IEnumerable<T>> QueryModels(string filter, string orderBy, int? startAt, int? maxResults);
        Task<T> GetModel(Guid id);
        Task PutModel(Guid id, T newModel);
        Task<T> PostModel(T model);
        Task DeleteModel(Guid id);
        Task PatchModel(Guid id, JsonPatchDocument<T> patch);
    }

}
