namespace AssemblyDefinition
{
	internal class LocalDefinition
	{
		public const string copyright_year = "2023";
		public const string description = "Chorus Hub Asset Admin Engine";
	}
	internal class GlobalDefinition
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

		protected const string _this_year = _build_year;
		protected const string _product_name = "EDIUS";
		protected const string str_copyright_year = "2023" + "-" + _this_year;
		public const string company_name = "Contoso Media Ltd.";
		/// <summary>
		/// Joins the four _prodver_ parts with dots into major.minor.revision.build form, the same
		/// expression product_version uses below.
		/// </summary>
		public const string file_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
		public const string product_name = _product_name;
		public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;

		public const string legal_trademarks = "EDIUS is a registered trademark of Contoso Media Ltd.";
		public const string legal_copyright = "Copyright (C) " + str_copyright_year + " Contoso Media Ltd. All rights reserved.";
		public const string file_description = "Chorus Hub Asset Admin Engine";
	}
}
