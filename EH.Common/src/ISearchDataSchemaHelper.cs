/*
 * Fills in a SearchDataSchema and derives any additional schemas from it, returned as a list.
 */
using System.Collections.Generic;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    public interface ISearchDataSchemaHelper
    {
        SearchDataSchema FillSchema(SearchDataSchema schema);

        // 컬럼 값을 배열로 가질 경우
        List<SearchDataSchema> GetAdditionalSchemas(SearchDataSchema schema);
    }
}
