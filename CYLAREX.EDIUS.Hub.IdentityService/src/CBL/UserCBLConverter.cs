/*
 * Converts User models to and from Couchbase Lite document dictionaries, and finds converters by
 * naming convention. The constructor installs two delegates: SetModel tags the document with the
 * User doc type and writes created, modified and name, while GetModel reads those same three
 * properties back into a new User. The factory builds a type name from the model type and creates
 * that type by reflection, returning null when no such type resolves.
 */
using System;
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub.CBL
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UserCBLConverter : IIDRevHolderCBLConverter<User>
    {
        public UserCBLConverter() : base()
        {
            SetModel = (dict, m, _, ctx) => 
            {
                dict
                    .SetEnum("docType", IdentityDocType.User)
                    .SetOrRemove(CBLProperties.created, m.created)
                    .SetOrRemove(CBLProperties.modified, m.modified)
                    .SetOrRemove(CBLProperties.name, m.name)                        
                ;
            };

            GetModel = (dict, ctx) => 
            {
                var m = new User()
                {
                    created = dict.GetNullableDateTime(CBLProperties.created),
                    modified = dict.GetNullableDateTime(CBLProperties.modified),
                    name = dict.GetString(CBLProperties.name), 
                };
                
                return m;
            };
        }

    }

    public class UserCBLConverterFactory : ICBLConverterFactory
    {
        public object GetConverter(Type type)
        {
            // For a model type named User this yields "CYLAREX.EDIUS.Hub.CBL.UserCBLConverter";
            // the name is not assembly-qualified, so Type.GetType searches only the calling
            // assembly and the core library.
            var converterName = $"CYLAREX.EDIUS.Hub.CBL.{type.Name}CBLConverter";
            var converterType = Type.GetType(converterName);

            if (converterType == null)
            {
                return null;
            }

            // Needs a public parameterless constructor, which UserCBLConverter provides.
            var instance = Activator.CreateInstance(converterType);

            return instance;
        }
    }
}
