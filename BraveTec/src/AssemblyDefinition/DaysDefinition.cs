namespace AssemblyDefinition {
    class DaysDefinition : GlobalDefinition {

        ///////////////////////////////////////////////////////////////////////
        // プロダクツ
        public const string days_product_name = "Lansadex";
        /// <summary>
        /// Joins this module's own parts with the inherited product build number, giving
        /// 1.7.5.18796.
        /// </summary>
        public const string days_product_version = product._major + "." + product._minor + "." + product._revision + "." + _prodver_build_number;
        public const string days_legal_trademarks = "";
        /// <summary>
        /// Private constants-only struct that only groups the version parts used above.
        /// </summary>
        private struct product {
            public const string _major = "1";
            public const string _minor = "7";
            public const string _revision = "5";
        }
    }
    class LocalDefinition {
        public const string copyright_year = "2017";    // 固定値
        public const string description = "Plug-in for Vimeo";
    }
    class GlobalDefinition {
        protected const string _build_year = "2025";
        protected const string _build_month = "9";
        protected const string _build_day = "5";
        protected const string _filever_major = "9";
        protected const string _filever_minor = "5";
        protected const string _filever_revision = "5";
        protected const string _filever_build_number = "18796";
        protected const string _prodver_major = "9";
        protected const string _prodver_minor = "5";
        protected const string _prodver_revision = "5";
        protected const string _prodver_build_number = "18796";

        protected const string _this_year = "2025";
        protected const string _product_name = "EDIUS";
        protected const string str_copyright_year = "2017-2025";
        public const string company_name = "Example Media Co.";
        /// <summary>
        /// Joins four dotted parts, e.g. 9.5.5.18796; product_version below is built the same way
        /// from the prodver parts.
        /// </summary>
        public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name = _product_name;
        public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks = _product_name + " is a registered trademark of " + company_name;
        public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";
        public const string file_description = LocalDefinition.description;
    }
}
