/*
 * Copies a GenericObject, a collection of keyed JsonElement values, into a Couchbase Lite
 * dictionary entry by entry, and builds one back the same way.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.CBL;

public class GenericObjectCBLConverter : CBLConverter<GenericObject>
{
	public GenericObjectCBLConverter()
	{
		SetModel = (dict, m, _, ctx) =>
								{
									foreach (var value in m)
									{
										dict.SetJsonElement(value.Key, value.Value);
									}
								};

		GetModel = (dict, ctx) =>
				   {
					   // Starts empty, so an empty dictionary yields an empty object.
					   GenericObject obj = [ ];

					   foreach (var value in dict)
					   {
						   // Each stored value is converted back to a JsonElement, whatever its
						   // Couchbase Lite type, before being added under its key.
						   JsonElement jsonElement = value.Value.CBLObjectToJsonElement();
						   obj.Add(value.Key, jsonElement);
					   }

					   return obj;
				   };
	}
}
