using System.Text.Json;


using Microsoft.Extensions.CommandLineUtils;

namespace AssemblyDefinition {
    class LocalDefinition {
        public const
        string  copyright_year  = "2023";
        public const
        string  description     = "Chorus Hub Port Config";
    }
    /// <summary>
    /// The parts are protected, so outside code sees only the composed strings. Every member is
    /// const, so each interpolation is resolved at compile time.
    /// </summary>
    class GlobalDefinition {
        protected
        const   string  _build_year             = "2026";
        protected
        const   string  _build_month            = "5";
        protected
        const   string  _build_day              = "19";
        protected
        const   string  _filever_major          = "11";
        protected
        const   string  _filever_minor          = "5";
        protected
        const   string  _filever_revision       = "0";
        /// <summary>
        /// File and product version parts are kept apart. For example, 11, 5, 0 and 20977 compose
        /// to "11.5.0.20977".
        /// </summary>
        protected
        const   string  _filever_build_number   = "20977";
        protected
        const   string  _prodver_major          = "11";
        protected
        const   string  _prodver_minor          = "5";
        protected
        const   string  _prodver_revision       = "0";
        protected
        const   string  _prodver_build_number   = "20977";
        protected
        const   string  _this_year              = "2026";

        protected
        const   string  _product_name           = "EDIUS";
        /// <summary>
        /// The range joins LocalDefinition's year and _this_year with a hyphen.
        /// </summary>
        protected
        const   string  str_copyright_year      = $"{ LocalDefinition.copyright_year }-{ _this_year }";

        public
        const   string  company_name            = "Contoso Media K.K.";

        public
        const   string  file_version            = $"{ _filever_major }.{ _filever_minor }.{ _filever_revision }.{ _filever_build_number }";
        public
        const   string  product_name            = _product_name;
        /// <summary>
        /// This string feeds AssemblyVersion, so changing any _prodver part changes the assembly's
        /// identity.
        /// </summary>
        public
        const   string  product_version         = $"{ _prodver_major }.{ _prodver_minor }.{ _prodver_revision }.{ _prodver_build_number }";

        public
        const   string  legal_trademarks        = $"{ _product_name } is a registered trademark of { company_name }";
        public
        const   string  legal_copyright         = $"Copyright (C) { str_copyright_year } { company_name } All rights reserved.";

        public
        const   string  file_description        = LocalDefinition.description;
    }
}

namespace ChorusHubPortConfig {
    /// <summary>
    /// Returned as the process exit code, where zero means success.
    /// </summary>
    public enum
    ExitCode {
                Success             = 0,
                ParseError          = 1,
                UnhandledException  = 2,
                ApiError            = 3,
    }
}
