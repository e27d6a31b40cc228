/*
 * Request and response body types for bulk association operations. The request exposes its
 * concrete operation list as base DocOperations for shared bulk handling, and each type takes its
 * Swagger example from its schema filter.
 */
using CYLAREX.EDIUS.Hub.Models;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Linq;

namespace CYLAREX.EDIUS.Hub.AssetStore {
    [SwaggerSchemaFilter(typeof(AssociationBulkRequestSchemaFilter))]
    public class AssociationBulkRequest : BulkRequest<Association> {
        public IEnumerable<DocOperation<Association>> GetDocOperations() => operations.Cast<DocOperation<Association>>();
        public List<AssociationDocOperation> operations { get; set; }
    }

    [SwaggerSchemaFilter(typeof(AssociationBulkResponseSchemaFilter))]
    public class AssociationBulkResponse : BulkResponse<Association> {
    }
}
