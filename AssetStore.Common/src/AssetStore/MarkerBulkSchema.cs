/*
 * Request and response body types for bulk marker operations. The request exposes its concrete
 * operation list as base DocOperations for shared bulk handling, and each type's Swagger example
 * comes from its schema filter.
 */
using CYLAREX.EDIUS.Hub.Models;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    [SwaggerSchemaFilter(typeof(MarkerBulkRequestSchemaFilter))]
    public class MarkerBulkRequest : BulkRequest<Marker> {
        public IEnumerable<DocOperation<Marker>> GetDocOperations() => operations.Cast<DocOperation<Marker>>();
        public List<MarkerDocOperation> operations { get; set; }
    }

    [SwaggerSchemaFilter(typeof(MarkerBulkResponseSchemaFilter))]
    public class MarkerBulkResponse : BulkResponse<Marker> {
    }
}
