namespace AssemblyDefinition
{
    class LocalDefinition
    {
        public const string copyright_year = "2020";
        public const string description = "Chorus Hub Asset Store";
    }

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
        protected const string str_copyright_year = "2020-2026";

        public const string company_name = "Northwind Media Ltd.";
        /// <summary>
        /// Feeds both AssemblyVersion and AssemblyFileVersion, so it must remain a dotted numeric
        /// version of at most four parts, or the compiler rejects AssemblyVersion.
        /// </summary>
        public const string file_version = "11.5.1.22591";
        public const string product_name = "EDIUS";
        /// <summary>
        /// Goes to AssemblyInformationalVersion, which accepts free-form text.
        /// </summary>
        public const string product_version = "11.5.1.22591";
        public const string legal_trademarks = "EDIUS is a registered trademark of Northwind Media Ltd.";
        public const string legal_copyright = "Copyright (C) 2020-2026 Northwind Media Ltd. All rights reserved.";
        public const string file_description = "Chorus Hub Asset Store";
    }
}
