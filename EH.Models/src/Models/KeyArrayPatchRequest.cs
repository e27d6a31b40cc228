/*
 * An array patch request over configuration keys, with its own schema filter.
 */
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

[SwaggerSchemaFilter(typeof(KeyArrayPatchRequestFilter))]
public class KeyArrayPatchRequest : ArrayPatchRequest<ConfigurationKey>
{
}
