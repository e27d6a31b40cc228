/*
 * Turns a search key used in query filters and orderings into SearchInfo: the key, its document
 * path with dots turned into slashes, and a SearchDataSchema giving type, sortability and
 * exact-match options. Fixed job fields such as name, owner, state, progress and the timestamps
 * have built-in schemas. A key starting with "contents." is looked up in the queue's schema list,
 * top level by its second segment and nested property by its third. Any other key gets a null
 * schema.
 */
using CYLAREX.EDIUS.Hub.CBL.Query;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    internal class SearchInfoProvider : CBL.Query.ISearchInfoProvider
    {
        private readonly List<CYLAREX.EDIUS.Hub.Models.QueueSchema> _schemas;
        public SearchInfoProvider(List<CYLAREX.EDIUS.Hub.Models.QueueSchema> schemas)
        {
            _schemas = schemas;
        }

		public SearchInfo GetSearchInfo(string key)
		{
            SearchInfo? ret = null;

            // For example, "contents.clip.title" gives docKey "contents/clip/title", and "state"
            // stays "state".
            ret = new SearchInfo
            {
                schemaKey = key,
                docKey = key.Replace(".", "/"),
                schema = GetSchemaByKey(key, _schemas)
            };
            
            return ret;
		}

		private Models.SearchDataSchema? GetSchemaByKey(string key, List<CYLAREX.EDIUS.Hub.Models.QueueSchema> schemas)
		{
			switch (key)
            {
                case "name":
                case "owner":
                case "processBy":
                    return new Models.SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.string_,
                        isExactMatchSelectable = true,
                        defaultExactMatch = false,
                        isSortable = true
                    };

                // The allowed values are the QueueJobState member names, so state filters compare
                // against those strings.
                case "state":
                    return new Models.SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.string_,
                        isSortable = true,
                        choices = Enum.GetNames(typeof(Models.QueueJobState)).ToList()
                    };

                case "progress":
                    return new Models.SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.int_,
                        isSortable = true
                    };

                // Timestamps are searched as long numbers, so they compare and sort numerically.
                case "finished":
                case "modified":
                case "created":
                    return new Models.SearchDataSchema
                    {
                        key = key,
                        type = SearchDataType.long_,
                        isSortable = true
                    };
            }

            // The prefix test ignores case, but the schema key lookups below compare
            // case-sensitively.
            if(key.StartsWith("contents.", StringComparison.OrdinalIgnoreCase))
            {
                return GetSearchDataSchema(key, schemas);
            }

            return null;
		}

		private Models.SearchDataSchema? GetSearchDataSchema(string key, List<CYLAREX.EDIUS.Hub.Models.QueueSchema> schemas)
		{
            CYLAREX.EDIUS.Hub.Models.QueueSchema? retSchema = null;

            // For "contents.a.b.c", schema "a" and property "b" are used and "c" is ignored. An
            // unknown schema or property throws Param, and so does "contents." with an empty
            // second segment, unless some schema has an empty key.
            string[] subKeys = key.Split(".");
			if(subKeys.Length >= 2)
            {
                retSchema = schemas.FirstOrDefault(x => x.key == subKeys[1]);
                if (subKeys.Length >= 3)
                    retSchema = retSchema?.properties?.FirstOrDefault(x => x.key == subKeys[2]);
            }

            if (retSchema == null)
                throw new EHubException(EHubError.Param);

            return new Models.SearchDataSchema
            {
                key = key,
                isExactMatchSelectable = IsExactMatchSelectable(retSchema.type),
                defaultExactMatch = false,
                isSortable = IsSortable(retSchema.type),
                type = GetSearchDataTypeBy(retSchema.type)
            };
        }

        /// <summary>
        /// Only choice fields allow an exact-match option.
        /// </summary>
        private bool IsExactMatchSelectable(Models.QueueJobDataType type)
            => type == Models.QueueJobDataType.choice;

        /// <summary>
        /// Any type not listed here is also not sortable.
        /// </summary>
        private bool IsSortable(Models.QueueJobDataType type)
        {
            switch(type)
            {
                case Models.QueueJobDataType.cue_:
                case Models.QueueJobDataType.datetime:
                case Models.QueueJobDataType.table:
                    return false;

                case Models.QueueJobDataType.boolean:
                case Models.QueueJobDataType.bytes:
                case Models.QueueJobDataType.choice:
                case Models.QueueJobDataType.float_:
                case Models.QueueJobDataType.int_:
                case Models.QueueJobDataType.string_:
                case Models.QueueJobDataType.timecode:
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Datetime and table map to text. Every other type is parsed by its enum name, so for
        /// example int_ becomes SearchDataType.int_. A name with no matching SearchDataType member
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        private SearchDataType GetSearchDataTypeBy(Models.QueueJobDataType type)
        {
            if(type == Models.QueueJobDataType.datetime || type == Models.QueueJobDataType.table)
                return SearchDataType.text;

            return Enum.Parse<SearchDataType>(type.ToString());
        }

    }
}
