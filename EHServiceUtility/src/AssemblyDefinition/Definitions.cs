using System.Reflection;

#pragma warning disable s1118

[assembly: AssemblyCompany(AssemblyDefinition.GlobalDefinition.company_name)]
[assembly: AssemblyCopyright(AssemblyDefinition.GlobalDefinition.legal_copyright)]
[assembly: AssemblyFileVersion(AssemblyDefinition.GlobalDefinition.file_version)]
[assembly: AssemblyInformationalVersion(AssemblyDefinition.GlobalDefinition.product_version)]
[assembly: AssemblyProduct(AssemblyDefinition.GlobalDefinition.product_name)]
[assembly: AssemblyTitle(AssemblyDefinition.LocalDefinition.description)]
[assembly: AssemblyTrademark(AssemblyDefinition.GlobalDefinition.legal_trademarks)]

namespace AssemblyDefinition
{
  /// <summary>
  /// Holds values for this assembly only; GlobalDefinition reads description into file_description.
  /// </summary>
  class LocalDefinition
  {
    public const string copyright_year = "2021";
    public const string description = "Chorus Hub Service Utility";
  }

  class GlobalDefinition
  {
    protected const string _build_year = "2026";
    protected const string _build_month = "10";
    protected const string _build_day = "20";
    /// <summary>
    /// File-version and product-version parts are kept separate so the two version attributes can
    /// differ.
    /// </summary>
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
    protected const string str_copyright_year = "2021" + "-" + _this_year;

    public const string company_name = "Example Media Corp.";
    /// <summary>
    /// Dotted four-part form, e.g. parts 11, 5, 1 and 22591 give 11.5.1.22591.
    /// </summary>
    public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
    public const string product_name = _product_name;
    public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;

    /// <summary>
    /// Built from the product name and company_name, so changing either also changes the trademark
    /// attribute.
    /// </summary>
    public const string legal_trademarks = _product_name + " is a registered trademark of " + GlobalDefinition.company_name;
    public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + GlobalDefinition.company_name + " All rights reserved.";
    public const string file_description = LocalDefinition.description;
  }
}
