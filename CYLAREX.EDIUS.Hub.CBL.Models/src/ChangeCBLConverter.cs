/*
 * Maps a Change to and from a Couchbase Lite dictionary, storing enums, flags, id lists, nested
 * ChangeData and sequence numbers under their own keys, and forces full conversion options through
 * GetConvertOptions.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
    public class ChangeCBLConverter : IIDRevHolderCBLConverter<Change>
    {
        public ChangeCBLConverter()
        {
            // Unlike the other converters here, each field goes through a SetOrRemove helper, and
            // data is turned into a dictionary with the same options before it is stored.
            SetModel = (IMutableDictionary dict, Change m, CBLConvertOptions? options) =>
            {
                dict
                    .SetOrRemoveEnum("changeType", m.changeType)
                    .SetOrRemoveEnum("changeOperation", m.changeOperation)
                    .SetOrRemove("isNonPrimary", m.isNonPrimary)
                    .SetOrRemoveList("changeIds", m.changeIds)
                    .SetOrRemove("data", m.data?.ToCBLDictionary(options))
                    .SetOrRemoveList("cblSequenceNumbers", m.cblSequenceNumbers)
                    ;
            };

            GetModel = (IDictionaryObject dict, CBLConvertOptions? options) =>
            {
                // created and modified are read from the keys prefixed with mq_detail:, which
                // SetModel does not write.
                return new Change
                {
                    changeType = dict.GetNullableEnum<ChangeType>("changeType"),
                    changeOperation = dict.GetNullableEnum<ChangeOperation>("changeOperation"),
                    isNonPrimary = dict.GetNullableBool("isNonPrimary"),
                    changeIds = dict.GetStringList("changeIds"),
                    data = dict.GetModel<ChangeData>("data", options),
                    cblSequenceNumbers = dict.GetListNullableLong("cblSequenceNumbers"),
                    created = dict.GetNullableDateTime("mq_detail:created"),
                    modified = dict.GetNullableDateTime("mq_detail:modified"),
                };

            };
        }

        protected override CBLConvertOptions? GetConvertOptions()
        {
            return new CBLConvertOptions()
            {
                Full = true
            };
        }
    }
}
