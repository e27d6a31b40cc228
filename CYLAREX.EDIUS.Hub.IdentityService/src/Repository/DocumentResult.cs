/*
 * Pairs a model with its database document; Dispose releases only the document, if any.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Repository
{
    public class DocumentResult<T> : IDisposable
    {
        public IDbDocument dbDoc;
        public T model;

        public void Dispose() 
        {
            dbDoc?.Dispose();
        }
    }
}
