namespace AssemblyDefinition
{
	/// <summary>
	/// Values specific to this assembly, kept apart from the shared values in GlobalDefinition.
	/// </summary>
	internal class LocalDefinition
	{
		public const string copyright_year = "2021";
		public const string description = "Chorus Hub";
	}

	internal class GlobalDefinition
	{
		/// <summary>
		/// Build date and version parts. None of the public strings below is built from them, so
		/// each one has to be kept in step with these parts by hand.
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
		
		public const string company_name            = "Contoso Media Co.";
		/// <summary>
		/// Equals the _filever_ parts in the order major.minor.revision.build.
		/// </summary>
		public const string file_version            = "11.5.1.22591";
		public const string product_name            = "EDIUS";
		public const string product_version         = "11.5.1.22591";
		public const string legal_trademarks        = "EDIUS is a registered trademark of Contoso Media Co.";
		public const string legal_copyright         = "Copyright (C) 2021-2026 Contoso Media Co. All rights reserved.";

		public const string file_description        = "Chorus Hub";
	}
}
