/*
 * Shapes the body of a bulk document request: a list of operations, each giving its operation
 * type, optional id and revision, a raw JSON patch and a typed document.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class DocOperation<T> : DocOperation
    {
        public DocOperationType ope { get; set; }
        public string? id { get; set; } = null;
        public string? rev { get; set; } = null;
        public JsonElement? patch { get; set; }
        public T? doc { get; set; }
    }

    public class BulkRequest<T>
    {
        public List<DocOperation<T>>? operations { get; set; }
    }
}
