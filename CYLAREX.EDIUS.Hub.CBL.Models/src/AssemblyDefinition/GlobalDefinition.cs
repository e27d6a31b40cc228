namespace AssemblyDefinition
{
    class GlobalDefinition
    {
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
        protected const string str_copyright_year = _this_year == LocalDefinition.copyright_year ? LocalDefinition.copyright_year : LocalDefinition.copyright_year + "-" + _this_year;
        public const string company_name = "Example Media K.K.";
        /// <summary>
        /// Gives the four-part dotted form major.minor.revision.build.
        /// </summary>
        public const string file_version = "" + _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name = _product_name;
        public const string product_version = "" + _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks = "" + _product_name + " is a registered trademark of " + company_name;
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";
        public const string file_description = LocalDefinition.description;
    }
}
