/*
 * Search-scope flags where All is 0, so HasFlag(All) is true for every value and All must be
 * tested by equality; IncludeHidden combines with a scope, for example Favorite | IncludeHidden =
 * 0x1001.
 */
using System;

namespace Days.LrdConstant
{
    [Flags]
    public enum DuplicateSearchIn
    {
        All = 0x00000000,
        Favorite = 0x00000001,
        Catalog = 0x00000002,
        IncludeHidden = 0x00001000
    }
}
