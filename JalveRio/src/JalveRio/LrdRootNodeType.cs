using System.Windows;

namespace Days.JalveRio
{
    /// <summary>
    /// Unknown comes first, so it is the value 0 that an unset field of this type holds.
    /// </summary>
    public enum LrdRootNodeType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        LrdRootNodeTypeUnknown,

        /// <summary>
        /// Favorites
        /// </summary>
        LrdRootNodeTypeFavorite,

        /// <summary>
        /// Computer
        /// </summary>
        LrdRootNodeTypeComputer,

        /// <summary>
        /// RemovableDevice
        /// </summary>
        LrdRootNodeTypeRemovableDevice,
    }
}
