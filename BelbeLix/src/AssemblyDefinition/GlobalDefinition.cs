using System.Runtime.Versioning;

namespace AssemblyDefinition
{
	internal class GlobalDefinition
	{
		private const string _this_year = "2015";
		// File version
		private const string _filever_major = "8";
		private const string _filever_minor = "1";
		private const string _filever_revision = "0";
		private const string _filever_build_number = "0188";
		// Product version
		private const string _prodver_major = "8";
		private const string _prodver_minor = "1";
		private const string _prodver_revision = "0";
		private const string _prodver_build_number = "0188";
		// Names
		private const string _product_name = "EDIUS";
		// Copyright
		private const string str_copyright_year = "2013-2015";
		// Another special strings
		public const string company_name = "IxmeZo K.K.";
		/// <summary>
		/// Joining const strings is itself a compile-time constant. With these parts it gives
		/// "8.1.0.0188", and the build number keeps its leading zero because it is text.
		/// </summary>
		public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
		public const string product_name = _product_name;
		public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
		public const string legal_trademarks = "EDIUS is a registered trademark of IxmeZo K.K.";
		public const string legal_copyright = "Copyright (C) " + str_copyright_year + " IxmeZo K.K. All rights reserved.";
		public const string file_description = "Plug-in for FTP Upload";
	}
}
