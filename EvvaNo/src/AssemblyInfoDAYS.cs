using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;



using AssemblyDefinition;

[assembly: AssemblyTitle( DaysDefinition.days_product_name )]						// 製品名
[assembly: AssemblyDescription( LocalDefinition.description )]						// アセンブリの説明
[assembly: AssemblyConfiguration( "" )]
[assembly: AssemblyCompany( DaysDefinition.company_name )]
[assembly: AssemblyProduct( DaysDefinition.product_name )]
[assembly: AssemblyCopyright( DaysDefinition.legal_copyright )]
[assembly: AssemblyTrademark( DaysDefinition.days_legal_trademarks )]
[assembly: AssemblyCulture( "" )]
[assembly: NeutralResourcesLanguage("en-US", UltimateResourceFallbackLocation.Satellite)]	// ここで復帰先のカルチャを指定します

[assembly: AssemblyVersion( DaysDefinition.product_version )]
[assembly: AssemblyFileVersion( DaysDefinition.file_version )]

// End of file
