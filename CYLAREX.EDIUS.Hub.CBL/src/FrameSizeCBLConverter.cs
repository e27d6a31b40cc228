/*
 * Maps FrameSize to and from a Couchbase Lite dictionary, storing width and height under keys
 * equal to their member names.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.CBL;

public class FrameSizeCBLConverter : CBLConverter<FrameSize>
{
	public FrameSizeCBLConverter()
	{
		// Each dimension is passed to CompareAndUpdate together with the former model's value and
		// ctx.CAU. The former value is null when there is no former model.
		SetModel = (dict, m, former, ctx) => dict.CompareAndUpdate(nameof(m.width), m.width, former?.width, ctx.CAU)
											.CompareAndUpdate(nameof(m.height), m.height, former?.height, ctx.CAU);

		GetModel =	(dict, _) => new()
									{
											width	= dict.GetInt(nameof(FrameSize.width)),
											height	= dict.GetInt(nameof(FrameSize.height)),
									};
	}
}
