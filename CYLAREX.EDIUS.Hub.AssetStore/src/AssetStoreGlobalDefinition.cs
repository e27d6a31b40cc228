using AssemblyDefinition;
using CYLAREX.EDIUS.Hub.AssetStore;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

[assembly: AssemblyCompany(GlobalDefinition.company_name)]
[assembly: AssemblyVersion(GlobalDefinition.file_version)]
[assembly: AssemblyFileVersion(GlobalDefinition.file_version)]
[assembly: AssemblyInformationalVersion(GlobalDefinition.product_version)]
[assembly: AssemblyCopyright(GlobalDefinition.legal_copyright)]
[assembly: AssemblyTrademark(GlobalDefinition.legal_trademarks)]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTitle(LocalDefinition.description)]
[assembly: AssemblyDescription(LocalDefinition.description)]
[assembly: AssemblyProduct(GlobalDefinition.product_name + " (" + LocalDefinition.description + ")")]

#if !DEBUG
[assembly: Obfuscation(Exclude = true)]
#endif

[assembly: ComVisible(false)]
