namespace AssemblyDefinition
{
	/// <summary>
	/// Constants here sit beside those inherited from GlobalDefinition and are compile-time values
	/// baked into callers.
	/// </summary>
	class DaysDefinition : GlobalDefinition
	{
		public const string days_product_name = "Lansadex";
		public const string days_legal_trademarks = "";
	}

	class LocalDefinition
	{
		public const string copyright_year = "2013";
		public const string description = "LrdCore for DotNet";
	}
}
