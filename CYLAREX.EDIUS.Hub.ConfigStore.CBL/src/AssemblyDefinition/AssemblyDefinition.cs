#pragma warning disable 1591

namespace AssemblyDefinition
{
    internal class LocalDefinition
    {
        public const string
            copyright_year = "2021",
            description = "Chorus Hub Config Store";
    }

    internal class GlobalDefinition
    {
        /// <summary>
        /// These parts are protected, so only this class and its subclasses see them. The public
        /// constants below are composed from them.
        /// </summary>
        protected const string
            _build_year = "2026",
            _build_month = "10",
            _build_day = "20",
            _filever_major = "11",
            _filever_minor = "5",
            _filever_revision = "1",
            _filever_build_number = "22591",
            _prodver_major = "11",
            _prodver_minor = "5",
            _prodver_revision = "1",
            _prodver_build_number = "22591",
            _this_year = "2026",
            _product_name = "EDIUS";

        protected const string
            str_copyright_year = "2021" + "-" + _this_year;

        public const string
            company_name = "Example Media K.K.",
            file_version = $"{_filever_major}.{_filever_minor}.{_filever_revision}.{_filever_build_number}",
            product_name = _product_name,
            product_version = $"{_prodver_major}.{_prodver_minor}.{_prodver_revision}.{_prodver_build_number}",
            legal_trademarks = _product_name + " is a registered trademark of " + company_name,
            legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " " + "All rights reserved.",
            file_description = LocalDefinition.description;
    }
}
