/*
 * Sets the example for the clip search-data schema list: one searchable, sortable string field
 * keyed by the clip name constant.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Diagnostics.CodeAnalysis;

using static CYLAREX.EDIUS.Hub.Models.Search.Operator;

namespace CYLAREX.EDIUS.Hub.Models
{
    #region ClipSearchDataSchemaListSchemaFilter
    [ExcludeFromCodeCoverage]
    public class ClipSearchDataSchemaListSchemaFilter : AssetSearchExample, ISchemaFilter
    {
        public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
            if (abstSchema is OpenApiSchema schema)
            {
                // The example advertises these operators for the string field: equality,
                // inequality, set membership and the three substring matches.
                var list = new ClipSearchDataSchemaList
                {
                    new()
                    {
                        name = "Clip Name",
                        key = Constants.Search.Clip.NameKey,
                        type = SearchDataType.String,
                        isSortable = true,
                        operators = new() { Eq, Ne, In, StartsWith, EndsWith, Contains }
                    }
                };
                schema.Example = list.ModelToOpenApi();
            }
        }
    }
    #endregion
}
