namespace AssemblyDefinition
{
    class GlobalDefinition
    {
        protected const string _build_year = "2026";
        protected const string _build_month = "2";
        protected const string _build_day = "18";
        protected const string _filever_major = "10";
        protected const string _filever_minor = "3";
        protected const string _filever_revision = "5";
        protected const string _filever_build_number = "20175";
        protected const string _prodver_major = "10";
        protected const string _prodver_minor = "3";
        protected const string _prodver_revision = "5";
        protected const string _prodver_build_number = "20175";

        protected const string _this_year = _build_year;

        protected const string _product_name = "EDIUS";
        protected const string str_copyright_year = "2023" + "-" + _this_year;

        public const string company_name = "Example Media Co.";
        /// <summary>
        /// Joining const strings yields another constant, so these values can be used where only
        /// constants are allowed, such as attribute arguments.
        /// </summary>
        public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name = _product_name;
        /// <summary>
        /// Kept as separate parts from the file version, so the two can differ.
        /// </summary>
        public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks = _product_name + " is a registered trademark of Example Media Co.";
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + " Example Media Co. All rights reserved.";
        public const string file_description = "EDIUS Hub Port Config";
    }
}
