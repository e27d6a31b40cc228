/*
 * Pairs a database document handle with the model read from it, and disposing the pair releases
 * the handle.
 */
using Couchbase.Lite;
using Couchbase.Lite.Logging;
using Couchbase.Lite.Query;
using EHServiceUtility;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Linq.Expressions;

namespace CYLAREX.EDIUS.Hub.IdentityService
{
    public class DocumentResult<T> : IDisposable where T : class
    {
        public IDbDocument dbDoc;
        public T model;

        /// <summary>
        /// The model stays readable after Dispose, and a null handle is skipped.
        /// </summary>
        public void Dispose()
        {
            dbDoc?.Dispose();
        }
    }
}
