using System;
using System.Resources;
using System.Runtime.Versioning;
using BelbeLix.Properties;

[module: CLSCompliant(true)]

namespace AssemblyDefinition
{
	internal class LocalDefinition
	{
		/// <summary>
		/// Set on its own, apart from the year range in GlobalDefinition.
		/// </summary>
		public const string copyright_year = "2013";
		public const string description = "Plug-in for FTP Upload";
	}
}
