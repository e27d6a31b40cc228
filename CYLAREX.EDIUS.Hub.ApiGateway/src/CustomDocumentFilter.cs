/*
 * Trims the generated OpenAPI document for the gateway. It first runs the base filter and rewrites
 * the paths with a fixed prefix, scheme and host. It then removes the "configuration" and
 * "outputcache" path groups and the matching "FileConfiguration" and "OutputCache" tags.
 */
using Microsoft.OpenApi;
using CYLAREX.EDIUS.Hub.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CYLAREX.EDIUS.Hub.ApiGateway
{
    public class CustomDocumentFilter : SwaggerDocumentFilter
    {
        public override void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            base.Apply(swaggerDoc, context);
            SwaggerDocumentFilter.ReplacePaths(swaggerDoc, "edius-hub/apigw/v1/", "http", "localhost:1229");
            //Remove path
            List<string> keys = new List<string>();
            // Matching keys are collected first and removed afterwards, because removing entries
            // from the Paths dictionary while enumerating it would throw.
            foreach (var swaggerPath in swaggerDoc.Paths)
            {
                var temp = swaggerPath.Key.Split('/');
                // A key such as "/configuration/x" splits to ["", "configuration", "x"], so
                // temp[0] == "" keeps only keys that begin with a slash, and temp[1] is their
                // first segment.
                if (temp.Length >= 2 && temp[0] == "")
                {
                    string removeData = temp[1];
                    if (removeData == "configuration" || removeData == "outputcache")
                    {
                        keys.Add(swaggerPath.Key);
                    }
                }
            }
            keys.ForEach(x => swaggerDoc.Paths.Remove(x));
            //Remove tag
            if (swaggerDoc.Tags != null)
            {
                // ToArray snapshots the matches so that removing tags does not change the sequence
                // being enumerated.
                foreach (var tag in swaggerDoc.Tags.Where(x => x.Name == "FileConfiguration" || x.Name == "OutputCache").ToArray())
                {
                    swaggerDoc.Tags.Remove(tag);
                }
            }            
        }
    }
}
