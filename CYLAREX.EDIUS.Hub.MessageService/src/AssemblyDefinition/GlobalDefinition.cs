namespace AssemblyDefinition;

#pragma warning disable IDE1006
/// <summary>
/// Module-specific strings for this service's assembly information.
/// </summary>
internal class LocalDefinition
{
    /// <summary> Copyright year </summary>
    public const string copyright_year = "2021";
    /// <summary> Module description </summary>
    public const string description = "Chorus Hub Message Service";
}

/// <summary>
/// Global Definition class
/// </summary>
internal class GlobalDefinition
{
    /// <summary> Build year </summary>
    protected const string _build_year = "2026";
    /// <summary> Build month  </summary>
    protected const string _build_month = "10";
    /// <summary> Build day  </summary>
    protected const string _build_day = "20";   // date

    /// <summary> File version major number  </summary>
    protected const string _filever_major = "11";
    /// <summary> File version minor number  </summary>
    protected const string _filever_minor = "5";
    /// <summary> File version revision number  </summary>
    protected const string _filever_revision = "1";
    /// <summary> File version build number  </summary>
    protected const string _filever_build_number = "22591";

    /// <summary> Product version major number  </summary>
    protected const string _prodver_major = "11";
    /// <summary> Product version minor number  </summary>
    protected const string _prodver_minor = "5";
    /// <summary> Product version revision number  </summary>
    protected const string _prodver_revision = "1";
    /// <summary> Product version build number  </summary>
    protected const string _prodver_build_number = "22591";

    /// <summary> Current year </summary>
    protected const string _this_year = "2026";
    /// <summary> Product name (PROJECT_NAME in aul_define.h) </summary>
    protected const string _product_name = "EDIUS";
    /// <summary> Copyright year </summary>
    protected const string str_copyright_year = "2021-" + _this_year;

    /// <summary> Company name (COMPANY in aul_define.h) </summary> 
    public const string company_name = "Example Media K.K.";

    /// <summary> File version (FILE_VERSION in aul_define.h) </summary>
    public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;

    /// <summary> Product name (PROJECT_NAME in aul_define.h) </summary>
    public const string product_name = "EDIUS";

    /// <summary> Product version (PROJECT_VERSION in aul_define.h) </summary>
    public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
    /// <summary> legal trademarks (LEGAL_TRADEMARKS in aul_define.h) </summary>
    public const string legal_trademarks = "EDIUS is a registered trademark of Example Media K.K.";
    /// <summary> legal copyright (LEGAL_COPYRIGHT in aul_define.h) </summary>
    public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";
    /// <summary> file description (FILE_DESCRIPTION in aul_define.h) </summary>
    public const string file_description = "Chorus Hub Message Service";
}
