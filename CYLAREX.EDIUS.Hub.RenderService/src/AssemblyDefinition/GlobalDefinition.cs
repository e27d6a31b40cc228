using Microsoft.Extensions.Logging.Console;
using System;

namespace AssemblyDefinition
{
    using _16 = UInt16;
    using _32 = Int32;

    class GlobalDefinition
    {
        protected const string _build_year      = "2026";
        protected const string _build_month     = "10";
        protected const string _build_day       = "20";
        protected const string _filever_major = "11";
        protected const string _filever_minor = "5";
        protected const string _filever_revision = "1";
        protected const string _filever_build_number = "22591";
        protected const string _prodver_major   = "11";
        protected const string _prodver_minor   = "5";
        protected const string _prodver_revision = "1";
        protected const string _prodver_build_number = "22591";
        protected const string _this_year       = "2026";
        protected const string _product_name    = "EDIUS";

        /// <summary>
        /// The range runs from a fixed start year to _this_year, so only _this_year needs changing
        /// for the end of the range.
        /// </summary>
        protected const string str_copyright_year = "2018" + "-" + _this_year;

        public const string company_name        = "Contoso Media Inc.";
        /// <summary>
        /// Joins major, minor, revision and build number with dots; the current values give
        /// 11.5.1.22591.
        /// </summary>
        public const string file_version        = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name        = _product_name;
        public const string product_version     = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks    = "EDIUS is a registered trademark of Contoso Media Inc.";
        /// <summary>
        /// Built from the year range and company_name, so editing either one changes this text.
        /// </summary>
        public const string legal_copyright     = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";
        /// <summary>
        /// This refers to another class's const, so LocalDefinition.description must stay a
        /// compile-time constant for this line to build.
        /// </summary>
        public const string file_description   = LocalDefinition.description;
    }
}
