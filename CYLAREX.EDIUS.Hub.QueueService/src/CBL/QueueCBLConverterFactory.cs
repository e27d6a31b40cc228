/*
 * Finds a converter by naming convention, so Queue maps to
 * CYLAREX.EDIUS.Hub.CBL.QueueCBLConverter; returns null when no such type is found.
 */
using System;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class QueueCBLConverterFactory : ICBLConverterFactory
	{
		public object GetConverter(Type type)
		{
			var converterTypeName = $"CYLAREX.EDIUS.Hub.CBL.{type.Name}CBLConverter";
			var converterType = Type.GetType(converterTypeName);
			if (converterType == null)
			{
				return null;
			}
			return Activator.CreateInstance(converterType);
		}
	}
}
