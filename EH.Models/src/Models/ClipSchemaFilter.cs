/*
 * Provides schema examples for clips and markers. Each filter builds a request model through
 * AssetExample and runs it through the asset model service with a local ID service and
 * SampleDateTime. It then stores the converted model as the schema example. Each nested ID service
 * overrides only the ID factories it declares.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class ClipSchemaFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				// A new service is created on every Apply call, so its pools are built fresh each
				// time rather than carried over between schemas.
				var idService = new ClipExampleIDService();
				var clip = BuildClipInRequest();
				// Setup runs before conversion, so the example shows the clip as the service
				// leaves it rather than the bare request.
				GetAssetModelService(idService).SetupNewClip(clip, null, SampleDateTime);

				schema.Example = clip.ModelToOpenApi();
			}
		}

		class ClipExampleIDService : ExampleIDService
		{
			ExampleIDService.Pool clipIds = new ExampleIDService.Pool2("10d872117a3d44e2a23a8eb14761fd69");
			ExampleIDService.Pool markerIds = new ExampleIDService.Pool2("c11cdd25afd846dcba7ee01e09c0c274");

			public override string CreateNewClipID() => clipIds.pop();
			public override string CreateNewMarkerID() => markerIds.pop();
		}
	}

	[ExcludeFromCodeCoverage]
	public class MarkerSchemaFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				// MarkerExampleIDService overrides only marker IDs, and any other ID kind falls
				// back to ExampleIDService.
				var idService = new MarkerExampleIDService();
				var marker = BuildMarkerInRequest();
				GetAssetModelService(idService).SetupNewMarker(marker, SampleDateTime);

				schema.Example = marker.ModelToOpenApi();
			}
		}

		class MarkerExampleIDService : ExampleIDService
		{
			ExampleIDService.Pool markerIds = new ExampleIDService.Pool2("921c704aabc641cab868002c04971135");

			public override string CreateNewMarkerID() => markerIds.pop();
		}
	}
}
