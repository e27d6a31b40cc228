/*
 * Maps an Asset model to and from a Couchbase Lite dictionary by assigning three delegates in the
 * constructor. SetModel writes the model's fields under fixed keys, GetModel rebuilds a new Asset
 * from those keys, and GetModelFromJson deserializes a JSON string with the context's options.
 * Nested models, id arrays and the edl object get the whole context, while plain values get only
 * ctx.CAU.
 */
using System.Text.Json;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL;

public class AssetCBLConverter : IIDRevHolderCBLConverter<Asset>
{
	public AssetCBLConverter()
	{
		// former is null when there is no earlier version, so each former?.x passes null. docType
		// is always written with SetEnum, while every other field goes through a CompareAndUpdate
		// variant that receives the new value, the former value and the context.
		SetModel = (IMutableDictionary dict, Asset m, Asset? former, CBLConvertContext ctx) =>
		{
			dict
				.SetEnum("docType", AssetStoreDocType.Asset)
				.CompareAndUpdateEnum("assetType", m.assetType, former?.assetType, ctx.CAU)
				.CompareAndUpdateEnum("category", m.category, former?.category, ctx.CAU)
				.CompareAndUpdate("owner", m.owner, former?.owner, ctx.CAU)
				.CompareAndUpdateDict("metadata", m.metadata, former?.metadata, ctx)
				.CompareAndUpdateIdArray("attachments", m.attachments, former?.attachments, ctx)
				.CompareAndUpdateIdArray("associations", m.associations, former?.associations, ctx)
				.CompareAndUpdateIdArray("clips", m.clips, former?.clips, ctx)
				.CompareAndUpdateIdArray("relations", m.relations, former?.relations, ctx)
				.CompareAndUpdateGenericObject("edl", m.edl, former?.edl, ctx)
				.CompareAndUpdate("projectId", m.projectId, former?.projectId, ctx.CAU)
				.CompareAndUpdate("aliasOf", m.aliasOf, former?.aliasOf, ctx.CAU)
				.CompareAndUpdate("created", m.created, former?.created, ctx.CAU)
				.CompareAndUpdate("modified", m.modified, former?.modified, ctx.CAU);
		};

		// Key strings here must stay identical to those in SetModel for a field to be read back.
		// docType is written but not read back into the model.
		GetModel = (IDictionaryObject dict, CBLConvertContext ctx) =>
		{
			return new Asset
			{
				assetType = dict.GetNullableEnum<AssetType>("assetType"),
				category = dict.GetNullableEnum<AssetCategory>("category"),
				owner = dict.GetString("owner"),
				metadata = dict.GetModel<Metadata>("metadata", ctx),
				attachments = dict.GetModelList<Attachment>("attachments", ctx),
				associations = dict.GetModelList<Association>("associations", ctx),
				clips = dict.GetModelList<Clip>("clips", ctx),
				relations = dict.GetModelList<Relation>("relations", ctx),
				edl = dict.GetGenericObject("edl", ctx),
				projectId = dict.GetString("projectId"),
				aliasOf = dict.GetString("aliasOf"),
				created = dict.GetNullableDateTime("created"),
				modified = dict.GetNullableDateTime("modified"),
			};
		};

		// The null-forgiving operator means a null result from deserialization is returned
		// unchecked.
		GetModelFromJson = (json, ctx) => ctx.Options.DeserializeJsonString<Asset>(json)!;
	}
}
