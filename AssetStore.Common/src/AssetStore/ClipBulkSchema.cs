/*
 * Request and response body types for bulk clip operations. The request exposes its concrete
 * operation list as base DocOperations for shared bulk handling, and each type's Swagger example
 * comes from its filter.
 */
using CYLAREX.EDIUS.Hub.Models;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    [SwaggerSchemaFilter(typeof(ClipBulkRequestSchemaFilter))]
    public class ClipBulkRequest : BulkRequest<Clip> {
        public IEnumerable<DocOperation<Clip>> GetDocOperations() => operations.Cast<DocOperation<Clip>>();
        public List<ClipDocOperation> operations { get; set; }
    }

    [SwaggerSchemaFilter(typeof(ClipBulkResponseSchemaFilter))]
    public class ClipBulkResponse : BulkResponse<Clip> {
    }
}
