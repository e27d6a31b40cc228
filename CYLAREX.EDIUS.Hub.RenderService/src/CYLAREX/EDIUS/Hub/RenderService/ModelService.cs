/*
 * Gives generic query, read, create, replace, delete and JSON Patch operations over documents of
 * type T, passing each to the repository service. Queries turn the filter and order strings into
 * search structures before QueryItems. Every write runs inside InBatchItem, so the lookup, check
 * and update of one request share one batch context. A missing document on put or patch raises
 * EHubException with NotFound. A patch that reports an error raises NotAllowed before
 * UpdateDocument is reached.
 */
using EHRenderWatchLib;
using CYLAREX.EDIUS;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.RenderService;

/// <summary>
/// modelを処理するサービスクラス。
/// しかし、SleepやDashboardは独自実装を使うので除外。
/// repository serviceとcontrollerの仲介。
/// </summary>
public class ModelService<T> : IModelService<T>
    where T : RenderServiceDocument
{
    private readonly IRepositoryService<T> _repositoryService;
    private readonly ILogger _logger;

    public ModelService(IRepositoryService<T> repositoryService,
                        ILogger<ModelService<T>> logger)
    {
        _repositoryService = repositoryService;
        _logger = logger;
    }

    /// <summary>
    /// Example: with all arguments null, the query has no filter or ordering, starts at offset 0
    /// and returns at most 50 items. A non-null filter becomes the only entry of a Query and is
    /// converted against T's fields.
    /// </summary>
    public async Task<IEnumerable<T>> QueryModels(string filter, string orderBy, int? startAt, int? maxResults)
    {
        var models = await _repositoryService.QueryItems(new ParameterSet
        {
            query = filter is null ? null : new Query { filters = [filter] }.ConvertSearchFilterQuery<T>().ObjectToJsonElement().ToSearchOperation(),
            orderBy = orderBy?.ConvertOrderBy<T>().ObjectToJsonElement().ToSearchOrderBy(),
            startAt = startAt.GetValueOrDefault()/* default is 0 */,
            maxResults = maxResults.GetValueOrDefault(50) /* default is 50 */
        });
        // Copies the repository result into a new collection, so callers get items that are
        // already materialized.
        return [.. models];
    }

    public async Task<T> GetModel(Guid id)
    {
        var job = await _repositoryService.GetItem(id.ToString());
        return job;
    }

    /// <summary>
    /// Replaces the whole stored document with newModel. The id argument locates the document, and
    /// newModel's own id is not compared with it here.
    /// </summary>
    public async Task PutModel(Guid id, T newModel)
    {
        await _repositoryService.InBatchItem((context) =>
        {
            var (document, job) = context.GetDocument(id.ToString());

            if (document is null)
            {
                throw new EHubException(EHubError.NotFound, $"Failed to put item. Because there is no specified item.\r\nitem id: {id}");
            }

            context.UpdateDocument(document, newModel);
        });
    }

    public async Task<T> PostModel(T model)
    {
        // Only a null or empty id is replaced with a new GUID. A caller-supplied id is kept, and
        // the same model instance, now carrying its id, is returned.
        if (string.IsNullOrEmpty(model.id))
        {
            model.id = Guid.NewGuid().ToString();
        }

        await _repositoryService.InBatchItem((context) =>
        {
            var result = context.CreateDocument(model);
        });

        return model;
    }

    public async Task DeleteModel(Guid id)
    {
        // There is no existence check here, unlike put and patch. The outcome for an unknown id is
        // left to DeleteDocument.
        await _repositoryService.InBatchItem((context) =>
        {
            context.DeleteDocument(id.ToString());
        });
    }

    public async Task PatchModel(Guid id, JsonPatchDocument<T> patch)
    {
        await _repositoryService.InBatchItem((context) =>
        {
            var (document, job) = context.GetDocument(id.ToString());

            // Both parts are needed: the model is what the patch edits, and the document is what
            // UpdateDocument writes the edited model back over.
            if (document is null || job is null)
            {
                throw new EHubException(EHubError.NotFound, $"Failed to patch item. Because there is no specified item.\r\nitem id: {id}");
            }

            var bPatchError = false;
            // Each reported error overwrites the flag, so after ApplyTo it reflects whether the
            // last reported error carried a message.
            patch.ApplyTo(job, (error) =>
            {
                bPatchError = !string.IsNullOrEmpty(error.ErrorMessage);
            });

            if (bPatchError)
            {
                // The patch is serialized with the logging converter only to put it in the error
                // message.
                var options = new JsonSerializerOptions();
                var strPatch = System.Text.Json.JsonSerializer.Serialize(patch, options.AddLoggingJobConverter());
                throw new EHubException(EHubError.NotAllowed, $"Failed to patch item. Because this operation was invalid.\r\nitem id: {id}\r\nPatch: {strPatch}");
            }

            context.UpdateDocument(document, job);
        });
    }
}
