/*
 * Carries the data one search key needs: schema and document keys, database alias, index name and
 * schema.
 */
namespace CYLAREX.EDIUS.Hub.CBL.N1ql
{
    public class N1qlSearchInfo
    {
        public string schemaKey { get; set; }
        public string docKey    { get; set; }
        public string dbAlias   { get; set; }
        public string indexName { get; set; }
        public Models.SearchDataSchema schema { get; set; }
    }
}
