namespace AssemblyDefinition
{
    class GlobalDefinition {
        // Do NOT edit. These values should be updated only when the build is delivered.
        // Do NOT edit. 値を編集しないでください。ビルドの納品時のみ変更してください。
        protected const string _build_year              = "2026";   // Build year
        protected const string _build_month             = "10";      // Build month
        protected const string _build_day               = "20";        // Build day-of-month

        // Do NOT edit. These values should be updated only when the main version is changed.
        // Do NOT edit. 値を編集しないでください。メインバージョンが変更された時のみ変更してください。
        protected const string _filever_major           = "11";    // File Version Major
        protected const string _filever_minor           = "5";     // File Version Minor
        protected const string _filever_revision        = "1";     // File Version Revision
        protected const string _filever_build_number    = "22591"; // File Version Build Number

        // Do NOT edit. These values should be updated only when the main version is changed.
        // Do NOT edit. 値を編集しないでください。メインバージョンが変更された時のみ変更してください。
        protected const string _prodver_major           = "11";    // Product Version Major
        protected const string _prodver_minor           = "5";     // Product Version Minor
        protected const string _prodver_revision        = "1";     // Product Version Revision
        protected const string _prodver_build_number    = "22591"; // Product Version Build Number

        // Following text is derived from the values above.
        // 以下の文字列は上記の値に派生しています。
        protected const string _this_year               = "2026";
        protected const string _product_name            = "EDIUS";
        protected const string str_copyright_year       = LocalDefinition.copyright_year + "-" + _this_year;
#pragma warning disable RS0035
        public const string company_name                = "IxmeZo K.K.";

        public const string file_version                = _filever_major + "."
                                                        + _filever_minor + "."
                                                        + _filever_revision + "."
                                                        + _filever_build_number;
        public const string product_name                = _product_name;
        public const string product_version             = _prodver_major + "."
                                                        + _prodver_minor + "."
                                                        + _prodver_revision + "."
                                                        + _prodver_build_number;

        public const string legal_trademarks            = _product_name + " is a registered trademark of IxmeZo K.K.";
        public const string legal_copyright             = "Copyright (C) " + str_copyright_year + " IxmeZo K.K. All rights reserved.";
        public const string file_description            = LocalDefinition.description;
#pragma warning restore RS0035
    }
}
