using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this assembly is exposed to COM.
[assembly: Guid("BAFF4EA1-C046-4BA3-B8BF-7AAF01650005")]

namespace AssemblyDefinition
{
    /// <summary>
    /// The description below becomes the file description of the assembly.
    /// </summary>
    class LocalDefinition
    {
        ///////////////////////////////////////////////////////////////////////////
        //       define copyright date range.
        //
        public const string copyright_year = "2021";
        public const string description = "Chorus Hub Application Host";        
    }

    class GlobalDefinition
    {
        /// <summary>
        /// The version parts are strings so they can be joined into constant version strings at
        /// compile time.
        /// </summary>
        protected const string _build_year = "2026";
        protected const string _build_month = "10";
        protected const string _build_day = "20";
        protected const string _filever_major = "11";
        protected const string _filever_minor = "5";
        protected const string _filever_revision = "1";
        protected const string _filever_build_number = "22591";
        protected const string _prodver_major = "11";
        protected const string _prodver_minor = "5";
        protected const string _prodver_revision = "1";
        protected const string _prodver_build_number = "22591";
        protected const string _this_year = "2026";
        protected const string _product_name = "EDIUS";
        protected const string str_copyright_year = "2021-2026";

        public const string company_name = "Example Media K.K.";
        /// <summary>
        /// Joins four parts into a dotted version, "11.5.1.22591" with the values here; keep each
        /// part numeric, since file versions take only numbers.
        /// </summary>
        public const string file_version = _filever_major + "." + 
                                           _filever_minor + "." + 
                                           _filever_revision + "." + 
                                           _filever_build_number;

        public const string product_name = _product_name;
        /// <summary>
        /// Built the same way as the file version; update both sets of parts together so the two
        /// stay equal.
        /// </summary>
        public const string product_version = _prodver_major + "." + 
                                              _prodver_minor + "." + 
                                              _prodver_revision + "." + 
                                              _prodver_build_number;
        public const string legal_trademarks = "EDIUS is a registered trademark of " + 
                                               company_name;

        /// <summary>
        /// The year range is set by hand, so it must change along with the build year.
        /// </summary>
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + 
                                              " " + 
                                              company_name +
                                              " All rights reserved.";
        public const string file_description = LocalDefinition.description;

    }
}
