/*
 * Builds the assembly's version, product and legal strings at compile time by concatenating
 * protected string constants. This makes every public value a const that can be used in attribute
 * arguments.
 */
using System;

namespace AssemblyDefinition
{
    class GlobalDefinition
    {
        protected const String _build_year = "2026";
        protected const String _build_month = "10";
        protected const String _build_day = "20";

        protected const String _filever_major = "11";
        protected const String _filever_minor = "5";
        protected const String _filever_revision = "1";
        protected const String _filever_build_number = "22591";

        protected const String _prodver_major = "11";
        protected const String _prodver_minor = "5";
        protected const String _prodver_revision = "1";
        protected const String _prodver_build_number = "22591";

        protected const String _this_year = "2026";
        protected const String _product_name = "EDIUS";

        protected const String str_copyright_year = "2018-" + _this_year;

        public const String company_name = "Contoso Media K.K.";
        /// <summary>
        /// Joins the four parts with dots in major.minor.revision.build order, so the present
        /// values yield 11.5.1.22591.
        /// </summary>
        public const String file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const String product_name = _product_name;
        public const String product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const String legal_trademarks = _product_name + " is a registered trademark of Contoso Media K.K.";
        public const String legal_copyright = "Copyright (C) " + str_copyright_year + " Contoso Media K.K. All rights reserved.";
        /// <summary>
        /// The description comes from LocalDefinition, the only value here defined outside this
        /// class.
        /// </summary>
        public const String file_description = LocalDefinition.description;
    }
}
