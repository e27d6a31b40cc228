using System;

namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Finds a record type's converter by naming convention.
    /// </summary>
    public class CBLAssetConverter
    {
        public static object Factory(Type type)
        {
            // For example, Project maps to "CYLAREX.EDIUS.Hub.CBL.ProjectCBLConverter"; if no
            // such type exists, this returns null instead of throwing.
            var converterType = System.Type.GetType("CYLAREX.EDIUS.Hub.CBL." + type.Name + "CBLConverter", false);
            if (converterType == null)
            {
                return null;
            }
            return Activator.CreateInstance(converterType);
        }
    }
}
