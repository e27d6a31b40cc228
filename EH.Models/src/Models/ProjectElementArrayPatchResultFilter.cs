/*
 * Supplies the project element array patch result example: a revision plus two results, a smart
 * bin and a bin. Each result is wrapped in its own ProjectElement that sets only one of those
 * members. Both carry an ID, a revision, SampleDateTime as modified time and a single name
 * metadata property built with BuildMdProp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class ProjectElementArrayPatchResultFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				var result = new ProjectElementArrayPatchResult
				{
					rev = "2-70c7c8a56c3740d9842e05e39e78046e",
					results = new List<ProjectElement> {
						new ProjectElement
						{
							smartBin = new SmartBin
							{
								parentId = null!,
								id = "fd32535363cf47738ec02c671b065792",
								rev = "2-62e7e216717540be9b533383bbb71a91",
								modified = SampleDateTime,
								metadata = new Metadata
								{
									properties = new List<MetadataProperty>
									{
										BuildMdProp("name", MetadataType.String, "Smart Bin"),
									}
								}
							}
						},
						new ProjectElement
						{
							bin = new Bin
							{
								parentId = null!,
								id = "158f09249f2c47818004478c3982b51f",
								rev = "1-ed76e43ba2ba4d779e104c79ec0fc8b3",
								modified = SampleDateTime,
								metadata = new Metadata
								{
									properties = new List<MetadataProperty>
									{
										BuildMdProp("name", MetadataType.String, "New Bin"),
									}
								}
							}
						},
					}
				};
				schema.Example = result.ModelToOpenApi();
			}
		}
	}
}
