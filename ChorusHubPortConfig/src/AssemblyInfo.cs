using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using AssemblyDefinition;

[assembly: AssemblyTitle  (LocalDefinition.description)]
[assembly: AssemblyCompany(GlobalDefinition.company_name)]
[assembly: AssemblyProduct(GlobalDefinition.product_name)]

[assembly: AssemblyCopyright  (GlobalDefinition.legal_copyright)]
[assembly: AssemblyTrademark  (GlobalDefinition.legal_trademarks)]
[assembly: AssemblyVersion    (GlobalDefinition.product_version)]
[assembly: AssemblyFileVersion(GlobalDefinition.file_version)]
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]
[assembly: System.Resources.NeutralResourcesLanguageAttribute("ja")]
