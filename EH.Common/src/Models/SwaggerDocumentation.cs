using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.OpenApi;

namespace CYLAREX.EDIUS.Hub.Models
{
	/// <summary>
	/// Excludes a model or a property from documentation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Interface)]
	public class SwaggerExcludeAttribute : Attribute {}

	/// <summary>
	/// Marks a property as required.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SwaggerRequiredAttribute : Attribute { }

	/// <summary>
	/// Marks a property as readonly for the client.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SwaggerReadOnlyAttribute : Attribute { }

	/// <summary>
	/// Marks a property as writeonly for the client.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SwaggerWriteOnlyAttribute : Attribute { }

	/// <summary>
	/// Sets the description of the property to the specified value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SwaggerDescriptionAttribute : Attribute
	{
		public string Description { get; }
		public SwaggerDescriptionAttribute(string description) => Description = description;
	}

	/// <summary>
	/// Specifies a ISchemaFilter implementation to run on the property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SwaggerPropertySchemaFilterAttribute : Attribute
	{
		public Type Type { get; }
		public SwaggerPropertySchemaFilterAttribute(Type type) => Type = type;
	}

	/// <summary>
	/// Marks the field as apart of a documentation group.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class SwaggerDocGroupAttribute : Attribute
	{
		public string GroupName { get; }
		public SwaggerDocGroupAttribute(string groupName) => GroupName = groupName;
	}

	/// <summary>
	/// Cleans up class namespaces used for routing to more user friendly documentation values.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class SwaggerDocumentFilter : IDocumentFilter
    {
        /// <summary>
        /// Remove all schemas marked for removal from the SchemaRepository.Schemas dictionary.
        /// </summary>
        public virtual void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
			var schemas = swaggerDoc.Components.Schemas;
			var deprecated = schemas.Keys.Where(x =>
			{
				var s = schemas[x];
				// Only schemas marked by RemoveSchema carry both the Deprecated flag and this
				// exact description, so schemas that are deprecated for other reasons are kept.
				return s.Deprecated && s.Description == nameof(SwaggerExcludeAttribute);
			}).ToList();
			// The keys query is lazy and reads from the dictionary being changed. Removing entries
			// while enumerating it can throw, so materialising the keys first avoids that.
			foreach (var key in deprecated)
				schemas.Remove(key);
		}

		public static void ReplacePaths(OpenApiDocument swaggerDoc, string svcUrl, string _scheme, string _host)
		{
			string trimmedUrl = "/" + svcUrl.TrimEnd('/');
			OpenApiPaths newPaths = new OpenApiPaths();
			foreach (var path in swaggerDoc.Paths)
			{
				// StartsWith matches on characters, not path segments, so "/api/hubx" also loses
				// its "/api/hub" prefix.
				if (path.Key.StartsWith(trimmedUrl))
					newPaths.Add(path.Key.Substring(trimmedUrl.Length), path.Value);
				else
					newPaths.Add(path.Key, path.Value);
			}
			swaggerDoc.Paths = newPaths;
			swaggerDoc.Servers = new List<OpenApiServer>() { new OpenApiServer() { Url =  $"{_scheme}://{_host}{trimmedUrl}" }  };
		}

		public static void RemoveSchema(OpenApiSchema schema)
        {
            // mark this field to be a part of that excluded process.
            schema.Deprecated = true;
            // The description doubles as a marker that SwaggerDocumentFilter.Apply checks, and
            // this happens after all schemas are generated.
            schema.Description = nameof(SwaggerExcludeAttribute);
        }
    }

	/// <summary>
	/// Gives the model better documentation. Requires [SwaggerSchemaFilter(typeof(SwaggerSchemaFilter))]
	/// </summary>
	[ExcludeFromCodeCoverage]
    public class SwaggerSchemaFilter : ISchemaFilter
    {
        /// <summary>
        /// Filters all schemas set to be a part of a removal list, then determines how all properties should be documented.
        /// </summary>
        public virtual void Apply(IOpenApiSchema abstSchema, SchemaFilterContext context)
        {
			if (abstSchema is OpenApiSchema schema)
            {
                if (context.Type.GetCustomAttribute<SwaggerExcludeAttribute>() != null) // Exclude?
                {
					SwaggerDocumentFilter.RemoveSchema(schema);
                    return;
                }
                // Schemas with no properties, such as enums or primitives, have nothing to filter
                // here, so the method stops early.
                if (schema.Properties.IsNullOrEmpty())
                    return; // complex classes will send back to back (Apply) method calls. make sure there is something to work with

                var properties = context.Type.GetProperties();
                // A property is dropped when it has SwaggerExclude, or when it has doc groups and
                // none of them matches the document being generated. A property with no groups
                // appears in every document.
                var filtered = properties.Where(t =>
                    t.GetCustomAttribute<SwaggerExcludeAttribute>() != null ||
                    (t.GetCustomAttributes<SwaggerDocGroupAttribute>().ToList() is var a && a.Count > 0 &&
                        !a.Any(g => g.GroupName == context.SchemaRepository.DocumentName)));
                foreach (var t in filtered)
                {
                    // An extension-data property is not a real schema property, so excluding it
                    // turns off additional properties instead of removing a key.
                    if (t.GetCustomAttribute<JsonExtensionDataAttribute>() != null)
                        schema.AdditionalPropertiesAllowed = false;
                    else if (schema.Properties.ContainsKey(t.Name))
                        schema.Properties.Remove(t.Name);
                }

                // Nullable enums and class-typed properties without SwaggerRequired have their
                // reference wrapped so the schema allows null. A bare reference cannot carry a
                // nullable type.
                filtered = properties.Where(x => Nullable.GetUnderlyingType(x.PropertyType)?.IsEnum ?? false)
                    .Concat(properties.Where(x => x.PropertyType.IsClass)
                    .Where(x => x.GetCustomAttribute<SwaggerRequiredAttribute>() == null));
                foreach (var t in filtered)
                {
                    if (schema.Properties.TryGetValue(t.Name, out var openApiSchema))
                    {
                        if (openApiSchema is OpenApiSchemaReference oss)
                        {
                            schema.Properties[t.Name] = new OpenApiSchema()
                            {
                                Type = JsonSchemaType.Null,
                                OneOf = [oss]
                            };
                        }
                    }
                }
                
                foreach (var t in properties)
                {
                    if (schema.Properties.TryGetValue(t.Name, out var openApiSchema))
                    {
                        if(openApiSchema is OpenApiSchema oas)
                        {
                            if (t.GetCustomAttribute<SwaggerDescriptionAttribute>() is var sd && sd != null)
                                oas.Description = sd.Description;

                            if (t.GetCustomAttribute<SwaggerReadOnlyAttribute>() != null)
                                oas.ReadOnly = true;

                            if (t.GetCustomAttribute<SwaggerWriteOnlyAttribute>() != null)
                                oas.WriteOnly = true;

                            // This clears the Null flag, marking the property as non-nullable
                            // rather than adding it to the required list.
                            if (t.GetCustomAttribute<SwaggerRequiredAttribute>() != null)
                                oas.Type &= ~JsonSchemaType.Null;

                            if (t.GetCustomAttribute<SwaggerPropertySchemaFilterAttribute>() is var psf && psf != null)
                            {
                                // The type given in the attribute must implement ISchemaFilter and
                                // have a parameterless constructor. Otherwise the cast gives null
                                // and Apply throws.
                                var filter = Activator.CreateInstance(psf.Type) as ISchemaFilter;
                                filter.Apply(oas, context);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forces swagger doc to document successful responses as binary file content
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SwaggerBlobResponseFilter : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Only the 200 response is changed, and the octet-stream entry is added alongside any
            // existing content types.
            if (operation.Responses.TryGetValue("200", out var response))
				response.Content["application/octet-stream"] = new OpenApiMediaType()
                {
                    Schema = new OpenApiSchema() { Type = JsonSchemaType.String, Format = "binary" }
                };
        }
    }
}
