/*
 * Per-assembly constants; GlobalDefinition uses description as the file description.
 */
using System;

namespace AssemblyDefinition
{
    using _16 = UInt16;
    using _32 = Int32;
    
    class LocalDefinition
    {
        public const string copyright_year = "2018";
        public const string description = "Chorus Hub Render Service";
    }
}
