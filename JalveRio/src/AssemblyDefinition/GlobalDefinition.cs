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
        protected const string str_copyright_year = "2013-2026";

        public const string company_name = "IxmeZo K.K.";
        /// <summary>
        /// Joins the major, minor, revision and build parts with dots into a four-part version
        /// string.
        /// </summary>
        public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name = _product_name;
        /// <summary>
        /// Built from its own prodver parts, so the product version can differ from the file
        /// version without changing the file parts.
        /// </summary>
        public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks = "EDIUS is a registered trademark of IxmeZo K.K.";
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + " IxmeZo K.K. All rights reserved.";
        /// <summary>
        /// Reads the description from LocalDefinition rather than defining it here.
        /// </summary>
        public const string file_description = LocalDefinition.description;
    }
}
