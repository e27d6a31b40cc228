using CYLAREX.EDIUS.Hub.Models;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.CBL;

/// <summary>
/// Provides extension methods for working directly with remote Couchbase Lite databases
/// during replication operations.
/// </summary>
/// <remarks>These extensions are helpers for setting up replication with Edius Hub.
/// They support retrieving documents from a remote database and as a specific .NET type, as well as writing .NET
/// model objects back to the database. They are intended for scenarios where fine-grained control over remote document
/// operations is required, bypassing higher-level abstractions on ICBLRemoteDatabase.</remarks>
public static class CBLRemoteDatabaseExtensionsForReplicator
{
    /// <summary>
    /// Asynchronously retrieves a document from the remote database and converts it to the specified type.
    /// </summary>
    /// <remarks>The method issues an asynchronous HTTP GET request to retrieve the document. The caller is
    /// responsible for handling network errors and ensuring the remote endpoint supports the Sync API.</remarks>
    /// <typeparam name="T">The type to which the document is converted. Must be a reference type implementing the IIDRevHolder
    /// interface.</typeparam>
    /// <param name="db">The remote database client used to retrieve the document.</param>
    /// <param name="docId">The unique identifier of the document to retrieve. Cannot be null or empty.</param>
    /// <returns>An object of type T representing the document, or null if the document does not exist or the response is not
    /// successful.</returns>
    public static async Task<T?> GetDocumentAs<T>(this ICBLRemoteDatabase db, string docId) where T : class, IIDRevHolder
    {
        // The response is disposed in the finally block, including on the early null return and
        // when deserialization throws.
        var response = await db.GetDocumentAsync(docId).ConfigureAwait(false);
        try
        {
            // A non-success status such as 404 yields null instead of an exception, so callers
            // cannot tell a missing document from a server error.
            if (!response.IsSuccessStatusCode) return null;

            // The body is read as raw UTF-8 bytes and parsed to a JsonElement before conversion to
            // a Couchbase Lite dictionary, which is the shape SyncDocToModel expects.
            var content = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var element = content.DeserializeJsonUtf8Bytes<JsonElement>();
            var dict = element.ToCBLDictionary();
            return dict.SyncDocToModel<T>();
        }
        finally
        {
            // The null-conditional call guards against the remote client returning no response
            // object.
            response?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronously updates or creates a document in the remote database using the specified model.
    /// </summary>
    /// <remarks>The model is serialized to JSON before being sent to the remote database. The operation is
    /// asynchronous and may throw exceptions if the database is unreachable or the serialization fails.</remarks>
    /// <typeparam name="T">The type of the model to be serialized and sent as the document content.</typeparam>
    /// <param name="db">The remote database instance where the document will be updated or created.</param>
    /// <param name="docId">The unique identifier of the document to update or create. Cannot be null or empty.</param>
    /// <param name="t">The model instance containing the data to be serialized and stored in the document.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains an <see
    /// cref="HttpResponseMessage"/> with the server's response to the update or create request.</returns>
    public static Task<HttpResponseMessage> PutDocumentModel<T>(this ICBLRemoteDatabase db, string docId, T t)
    {
        // The model is turned into a sync document first, so the uploaded body carries the same
        // field layout that GetDocumentAs reads back.
        var dict = CBLConvertExtensions.ToSyncDocument(t);
        var element = dict.ToJsonElement();
        string body = element.SerializeToJsonString();
        // The body is sent as JSON with UTF-8 encoding, matching the content type the sync
        // endpoint reads.
        var content = new StringContent(body, Encoding.UTF8, "application/json");
        // The response is returned undisposed; the caller owns it and must dispose it.
        return db.PutDocumentAsync(docId, content);
    }
}
