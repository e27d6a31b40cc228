/*
 * Configuration document of the render service, holding a project folder path and a
 * daysKeepHistory count, with a schema filter for its API description.
 */
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.AspNetCore.Http;
using Swashbuckle.AspNetCore.Annotations;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum ConfigDocType
    {
        Config
    }

    [SwaggerSchemaFilter(typeof(ConfigSchemaFilter))]
    [RenderServiceDocType(RenderServiceDocType.Config)]
    public class Config : RenderServiceDocument
    {
        public string projectFolderPath { get; set; }
        public int daysKeepHistory { get; set; }
    }
}
