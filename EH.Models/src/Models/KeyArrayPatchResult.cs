/*
 * An array patch result over configuration keys, with its own schema filter.
 */
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models;

[SwaggerSchemaFilter(typeof(KeyArrayPatchResultFilter))]
public class KeyArrayPatchResult : ArrayPatchResult<ConfigurationKey>
{
}
