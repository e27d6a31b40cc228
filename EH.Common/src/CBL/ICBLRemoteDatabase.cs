/*
 * A disposable remote database client that exposes its config and returns raw HTTP responses for
 * reading the database and for reading or writing documents.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public interface ICBLRemoteDatabase : IDisposable
    {
        CBLRemoteConfig Config { get; }

        Task<HttpResponseMessage> GetDatabaseAsync();

        Task<HttpResponseMessage> GetDocumentAsync(string docId);

        Task<HttpResponseMessage> PutDocumentAsync(string docId, HttpContent content);
    }
}
