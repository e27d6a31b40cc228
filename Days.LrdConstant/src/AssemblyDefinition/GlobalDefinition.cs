namespace AssemblyDefinition
{
    internal class GlobalDefinition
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
        protected const string str_copyright_year = "2013-" + _this_year;
        public const string company_name = "Contoso Media";
        /// <summary>
        /// Joins the four file-version parts with dots, so the values above give "11.5.1.22591".
        /// </summary>
        public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name = _product_name;
        /// <summary>
        /// Built the same way from its own four parts, which currently equal the file-version
        /// parts; the two strings diverge as soon as either set is edited.
        /// </summary>
        public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks = "EDIUS is a registered trademark of Contoso Media";
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + " Contoso Media All rights reserved.";
        public const string file_description = "Constant";
    }
}
