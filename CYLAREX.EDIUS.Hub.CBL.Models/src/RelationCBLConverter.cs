/*
 * Maps a Relation to and from a dictionary; the Range alias selects the models' Range for the
 * ranges list.
 */
using CYLAREX.EDIUS.Hub.Models;
using Range = CYLAREX.EDIUS.Hub.Models.Range;

namespace CYLAREX.EDIUS.Hub.CBL;

public class RelationCBLConverter : CBLConverter<Relation>
{
    public RelationCBLConverter()
    {
        SetModel = (dict, m, former, ctx) =>
        {
            dict.CompareAndUpdateEnum("type", m.type, former?.type, ctx.CAU)
                .CompareAndUpdate("uri", m.uri, former?.uri, ctx.CAU)
                .CompareAndUpdateArray("ranges", m.ranges, former?.ranges, ctx)
                .CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU)
                .CompareAndUpdateExtensionData(m.properties, former?.properties, ctx.CAU);
        };
        GetModel = (dict, ctx) =>
            new Relation()
            {
                type = dict.GetNullableEnum<RelationType>("type"),
                uri = dict.GetString("uri"),
                ranges = dict.GetModelList<Range>("ranges", ctx),
                modified = dict.GetNullableDateTime("modified"),
                properties = dict.GetExtensionData(),
            };
    }
}
