/*
 * Declares an empty marker attribute that can tag classes, properties and interfaces.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Interface)]
	public class SwaggerIgnoreAttribute : Attribute
	{
		public SwaggerIgnoreAttribute()
		{
		}
	}
}
