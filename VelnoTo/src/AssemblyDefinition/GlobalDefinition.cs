namespace AssemblyDefinition
{
    /// <summary>
    /// Derived classes such as DaysDefinition can read the protected parts and add their own public
    /// constants.
    /// </summary>
    internal class GlobalDefinition
    {
        protected const string _build_year                   = "2026";
        protected const string _build_month                  = "10";
        protected const string _build_day                    = "20";

        // version of this assembly
        protected const string _filever_major                = "11";
        protected const string _filever_minor                = "5";
        protected const string _filever_revision             = "1";
        protected const string _filever_build_number         = "22591";

        // version of the product
        protected const string _prodver_major                = "11";
        protected const string _prodver_minor                = "5";
        protected const string _prodver_revision             = "1";
        protected const string _prodver_build_number         = "22591";

        protected const string _this_year                    = "2026";
        protected const string _product_name                 = "EDIUS";

        protected const string str_copyright_year            = "2020" + "-" + _this_year;

        public const string company_name                     = "IxmeZo K.K.";
        /// <summary>
        /// Joins the four file-version parts with dots, giving "11.5.1.22591" from the values
        /// above.
        /// </summary>
        public const string file_version                     = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name                     = _product_name;
        /// <summary>
        /// Uses its own four parts, so the product version can differ from the file version even
        /// though both give "11.5.1.22591" now.
        /// </summary>
        public const string product_version                  = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        /// <summary>
        /// Built from _product_name, so renaming the product also changes this sentence.
        /// </summary>
        public const string legal_trademarks                 = _product_name + " is a registered trademark of IxmeZo K.K.";
        public const string legal_copyright                  = "Copyright (C) " + str_copyright_year + " IxmeZo K.K. All rights reserved.";
        public const string file_description                 = "Plug-in for S3 Upload";
    }
}
