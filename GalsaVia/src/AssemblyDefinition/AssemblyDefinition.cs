/*
 * Holds compile-time string constants for assembly metadata. Version parts are joined with dots
 * into version strings. A derived class adds its own product name and trademark text next to the
 * values it inherits.
 */
using System;

namespace AssemblyDefinition
{
	internal class LocalDefinition
	{
		public     const string copyright_year = "2013";
        public const string description = "Lansadex UI base";
    }

	/// <summary>
	/// Every field here is const, so each value is fixed at compile time and embedded in any code
	/// that reads it; changing a value means rebuilding that code too.
	/// </summary>
	internal class GlobalDefinition
	{
		//Please update Version number below -------------------------------------------------
		protected const string _build_year = "2026";
		protected const string _build_month = "10";
		protected const string _build_day = "20";
		//Version : "major.minor.revision.build number"
		protected const string _filever_major = "11";
		protected const string _filever_minor = "5";
		protected const string _filever_revision = "1";
		protected const string _filever_build_number = "22591";
		protected const string _prodver_major = "11";
		protected const string _prodver_minor = "5";
		protected const string _prodver_revision = "1";
		protected const string _prodver_build_number = "22591";
		//-------------------------------------------------------------------------------------
		protected const string _this_year = "2026";
		protected const string _product_name = "EDIUS";

		//Definition of string value used for each attribute metadata are below -------------
		public const string company_name = "Example Media Co., Ltd.";
		/// <summary>
		/// The dots are joined at compile time, so the four parts above give "11.5.1.22591".
		/// </summary>
		public const string file_version =  _filever_major     +"."+ 
											_filever_minor     +"."+ 
											_filever_revision  +"."+
											_filever_build_number;
		public const string product_name = "EDIUS";
		/// <summary>
		/// Built the same way from the separate product parts, so this also gives "11.5.1.22591".
		/// Editing only one set of parts makes the file and product versions differ.
		/// </summary>
		public const string product_version = _prodver_major     + "." + 
											  _prodver_minor     + "." + 
											  _prodver_revision  + "." + 
											  _prodver_build_number;
		
		public const string legal_trademarks = "EDIUS is a registered trademark of Example Media Co., Ltd.";
		public const string legal_copyright = "Copyright (C) 2013-2026 Example Media Co., Ltd. All rights reserved.";
		/// <summary>
		/// Evaluates to "2013-2026" from _build_year. legal_copyright spells its years out on its
		/// own and does not follow this value.
		/// </summary>
		protected const string str_copyright_year = "2013-" + _build_year;
		public const string file_description = "Lansadex UI base";
        //-------------------------------------------------------------------------------------
    }

	/// <summary>
	/// Inherits every constant of GlobalDefinition. Its own names differ from the inherited ones,
	/// so they sit beside them and hide nothing.
	/// </summary>
	internal class DaysDefinition : GlobalDefinition
	{
		//Definitions make changes in Derivation class of GlobalDefinition class
		public const string days_product_name = "Lansadex";
		public const string days_legal_trademarks = "";
    }
}
