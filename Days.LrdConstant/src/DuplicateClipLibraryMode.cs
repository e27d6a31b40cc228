/*
 * Bit flags for duplicate-match criteria that can be combined; for example, FileName | Size gives
 * 0x03.
 */
using System;

namespace Days.LrdConstant
{
    [Flags]
    public enum DuplicateClipLibraryMode
    {
        FileName = 0x01,
        Size     = 0x02,
        Date     = 0x04,

        ID       = 0x08,
    }
}
