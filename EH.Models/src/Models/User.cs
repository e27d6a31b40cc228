/*
 * Identity document for a user, with id, revision, name and created and modified times shown
 * read-only in the Swagger schema; its attributes tie it to the user identity kind, the user
 * change type and a schema filter.
 */
using CYLAREX.EDIUS.Hub;
using CYLAREX.EDIUS.Hub.Models;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    [IdentityDocType(IdentityDocType.User)]
    [ChangeType(ChangeType.User)]
    [SwaggerSchemaFilter(typeof(UserSchemaFilter))]
    public class User : IIdentityDocument
    {
        public string id { get; set; }
        public string rev { get; set; }
        [SwaggerReadOnly]
        public DateTime? created { get; set; }
        [SwaggerReadOnly]
        public DateTime? modified { get; set; }

        public string name { get; set; }
    }
}
