/*
 * Gathers build, version, product and legal text as string constants, several of them built by
 * joining smaller protected parts. GlobalDefinition keeps the raw pieces protected and exposes the
 * joined results publicly, so a subclass such as DaysDefinition reaches both through inheritance.
 * Because every member is const, changing one part changes every string built from it.
 */
using System;

namespace AssemblyDefinition
{
    /// <summary>
    /// Code outside this hierarchy sees only the public constants here and in GlobalDefinition, not
    /// the protected parts.
    /// </summary>
    internal class DaysDefinition : GlobalDefinition
    {
        public const string days_product_name       = "Lansadex";
        public const string days_legal_trademarks   = "";
    }
    internal class GlobalDefinition
    {
        // Build
        protected const string      _build_year                 = "2026";
        protected const string      _build_month                = "10";
        protected const string      _build_day                  = "20";

        // Build Version
        protected const string      _filever_major              = "11";
        protected const string      _filever_minor              = "5";
        protected const string      _filever_revision           = "1";
        protected const string      _filever_build_number       = "22591";

        // Product Version
        protected const string      _prodver_major              = "11";
        protected const string      _prodver_minor              = "5";
        protected const string      _prodver_revision           = "1";
        protected const string      _prodver_build_number       = "22591";   

        // Copyright year
        protected const string      _this_year                  = "2026";

        // Product Name
        protected const string      _product_name               = "EDIUS";

        /// <summary>
        /// Builds a year range from a fixed first year and _this_year, so changing _this_year alone
        /// moves the end of the range in legal_copyright.
        /// </summary>
        protected const string      str_copyright_year          = "2013" + "-" + _this_year;

        public const string        company_name                = "Example Vision Co.";

        /// <summary>
        /// Joins the four file version parts with dots in major, minor, revision, build order, so
        /// the parts above give 11.5.1.22591.
        /// </summary>
        public const string        file_version                = _filever_major + "." +
                                                                _filever_minor + "." +
                                                                _filever_revision + "." +
                                                                _filever_build_number;

        public const string        product_name                = _product_name;

        /// <summary>
        /// Uses the same dotted order but its own product parts, so it can differ from
        /// file_version, though both now hold the same numbers.
        /// </summary>
        public const string        product_version             = _prodver_major + "." +
                                                                _prodver_minor + "." +
                                                                _prodver_revision + "." +
                                                                _prodver_build_number;

        // Trademark
        public const string        legal_trademarks            = "EDIUS is a registered trademark of Example Vision Co.";   

        /// <summary>
        /// Places the year range between fixed leading and trailing text.
        /// </summary>
        public const string        legal_copyright             = "Copyright (C) " +
                                                                str_copyright_year +
                                                                " Example Vision Co. All rights reserved.";

        public const string        file_description            = "Plugin Manager";
    }                                                                                                          
}                                                                                                              
