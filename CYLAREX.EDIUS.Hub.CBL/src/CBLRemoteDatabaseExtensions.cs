using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

// ReSharper disable once CheckNamespace
namespace CYLAREX.EDIUS.Hub.CBL;

public static class CBLRemoteDatabaseExtensions
{
    /// <summary>
    /// Fetch a CBL document from the remote database by docId and return it as a typed model.
    /// </summary>
    public static async Task<T?> GetDocumentAs<T>(this ICBLRemoteDatabase db, string docId)
        where T : class, IIDRevHolder
    {
        // The response is disposed at the end of the method, so the body must be fully read into
        // bytes before returning.
        using var response = await db.GetDocumentAsync(docId).ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            // Any non-success status, such as a missing document, yields null rather than an
            // exception, so callers cannot tell not-found from a server error.
            return null;
        }

        var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        var jsonElem = bytes.DeserializeJsonUtf8Bytes<JsonElement>();
        var dict = jsonElem.ToCBLDictionary();
        return dict.SyncDocToModel<T>();
    }

    /// <summary>
    /// Put a CBL document to the remote database using a typed model with IID/REV metadata.
    /// </summary>
    public static Task<HttpResponseMessage> PutDocumentModel<T>(this ICBLRemoteDatabase db, string docId, T t)
    {
        var syncDoc = t.ToSyncDocument();
        var jsonElem = syncDoc.ToJsonElement();
        var json = jsonElem.SerializeToJsonString();
        // The body is sent as UTF-8 JSON. Nothing is awaited here; the caller owns the returned
        // response and must dispose it.
        var content = new StringContent(json, Encoding.UTF8, "application/json");
        return db.PutDocumentAsync(docId, content);
    }
}
