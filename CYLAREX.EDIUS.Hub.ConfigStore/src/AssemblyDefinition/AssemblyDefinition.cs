namespace AssemblyDefinition;

internal class LocalDefinition
{
    public const string copyright_year = "2021";
    public const string description = "Chorus Hub Config Store";
}

internal class GlobalDefinition
{
    /// <summary>
    /// Protected constants are readable only inside this class and its subclasses; outside code can
    /// read only the public constants further down.
    /// </summary>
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
    protected const string str_copyright_year = "2021-2026";
    public const string company_name = "IxmeZo K.K.";
    public const string file_version = "11.5.1.22591";
    public const string product_name = "EDIUS";
    public const string product_version = "11.5.1.22591";
    public const string legal_trademarks = "EDIUS is a registered trademark of IxmeZo K.K.";
    public const string legal_copyright = "Copyright (C) 2021-2026 IxmeZo K.K. All rights reserved.";
    public const string file_description = "Chorus Hub Config Store";
}
