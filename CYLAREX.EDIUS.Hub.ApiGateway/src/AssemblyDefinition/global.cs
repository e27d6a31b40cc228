using System.Resources;
using System.Runtime.Versioning;

namespace AssemblyDefinition;

/// <summary>
/// Values specific to this assembly; file_description in GlobalDefinition reads description from
/// here.
/// </summary>
class LocalDefinition
{
    public const string copyright_year = "2021";
    public const string description = "Chorus Hub API Gateway";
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

    /// <summary>
    /// The year range is built from two literals so the whole value stays a constant.
    /// </summary>
    protected const string str_copyright_year =
        "2021" +
            "-2026";

    public const string company_name = "Example Media Corp.";
    /// <summary>
    /// The four parts are joined with dots into a major.minor.revision.build string.
    /// </summary>
    public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
    public const string product_name = _product_name;
    public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
    public const string legal_trademarks = "EDIUS is a registered trademark of Example Media Corp.";
    public const string legal_copyright = "Copyright (C) " + str_copyright_year + " Example Media Corp. All rights reserved.";
    public const string file_description = LocalDefinition.description;
}
