/*
 * Holds the filter used by repository queries and the disposable pair returned by document reads.
 */
using System;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public class QueryExpression
    {
        public string? user { get; set; }
        public ConfigurationType? configurationType { get; set; }
        public string? classId { get; set; }
        public string? environment { get; set; }

        /// <summary>
        /// Every argument is nullable, so callers pass null for the filters they do not set.
        /// </summary>
        public static QueryExpression Config(string? user, ConfigurationType? configurationType, string? classId, string? environment) => new QueryExpression {
            user = user,
            configurationType = configurationType,
            classId = classId,
            environment = environment
        };

    }

    public class DocumentResult<T> : IDisposable
    {
        public IDbDocument? dbDoc;
        public T? model;

        /// <summary>
        /// Disposes only dbDoc, when present; model is left alone.
        /// </summary>
        public void Dispose()
        {
            dbDoc?.Dispose();
        }
    }

}
