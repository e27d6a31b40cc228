/*
 * Builds a sample request body for the Swagger schema of a project element array patch: a Remove
 * patch for one smart bin, then an Upsert patch for a bin with a name property. The example is set
 * only when the schema passed in is a concrete OpenApiSchema, and other schema kinds are left
 * untouched.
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
	public class ProjectElementArrayPatchRequestFilter : AssetExample, ISchemaFilter
	{
		public void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
		{
			var schema = abstSchema as OpenApiSchema;
			if (schema != null)
			{
				// The rev and both IDs are fixed sample values, and
				// ProjectElementArrayPatchResultFilter shows the same two IDs in its result
				// example.
				var req = new ProjectElementArrayPatchRequest
				{
					rev = "1-0d4ef6a7ab6a42969a34319c12da02a3",
					patches = new List<ArrayPatch<ProjectElement>>
					{
						new ArrayPatch<ProjectElement>
						{
							// The Remove entry names the smart bin by ID only. The Add entry
							// brings a full bin with metadata, because a new element needs its
							// properties.
							ope = ArrayPatchOperation.Remove,
							value = new ProjectElement { smartBin = new SmartBin { parentId = null!, rev = null!,  id = "fd32535363cf47738ec02c671b065792" } },
						},
						new ArrayPatch<ProjectElement>
						{
							ope = ArrayPatchOperation.Upsert,
							value = new ProjectElement
							{
								bin = new Bin
								{
									parentId = null!, rev = null!,
									id = "158f09249f2c47818004478c3982b51f",
									metadata = new Metadata
									{
										properties = new List<MetadataProperty>
										{
											BuildMdProp("name", MetadataType.String, "New Bin"),
										}
									}
								}
							}
						},
					}
				};
				// Assigning Example replaces any example already set on the schema with the
				// OpenAPI form of the typed request.
				schema.Example = req.ModelToOpenApi();
			}
		}
	}
}
