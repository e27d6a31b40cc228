/*
 * A delegate signature that turns an unsigned 64-bit number into a DateTime.
 */
using System;

namespace Days.ClientApplication
{
    delegate DateTime GetDateTimeFromNumberHandler(UInt64 i);
}
