namespace AssemblyDefinition
{
	/// <summary>
	/// FB 固有情報
	/// </summary>
	internal class GlobalDefinition
	{
		//--------------------------------------------------------
		// バージョン情報
		//--------------------------------------------------------

		/// <summary>
		/// ビルド：年
		/// </summary>
		protected const string _build_year = "2026";

		/// <summary>
		/// ビルド：月
		/// </summary>
		protected const string _build_month = "2";

		/// <summary>
		/// ビルド：日
		/// </summary>
		protected const string _build_day = "18";

		/// <summary>
		/// ファイルバージョン[Major]
		/// </summary>
		protected const string _filever_major = "10";

		/// <summary>
		/// ファイルバージョン[Minor]
		/// </summary>
		protected const string _filever_minor = "3";

		/// <summary>
		/// ファイルバージョン[Revision]
		/// </summary>
		protected const string _filever_revision = "5";

		/// <summary>
		/// ファイルバージョン[ビルド番号]
		/// </summary>
		protected const string _filever_build_number = "20175";

		/// <summary>
		/// 製品バージョン[Major]
		/// </summary>
		protected const string _prodver_major = "10";

		/// <summary>
		/// 製品バージョン[Minor]
		/// </summary>
		protected const string _prodver_minor = "3";

		/// <summary>
		/// 製品バージョン[Revision]
		/// </summary>
		protected const string _prodver_revision = "5";

		/// <summary>
		/// 製品バージョン[ビルド番号]
		/// </summary>
		protected const string _prodver_build_number = "20175";		// _filever_build_number と同じ値にします

		/// <summary>
		/// ビルド：西暦(CopyRight用)
		/// </summary>
		protected const string _this_year = "2026";					// _build_year と同じ値にします

		/// <summary>
		/// 製品名称
		/// </summary>
		protected const string _product_name = "EDIUS";				// 特に指定がない場合、EDIUSで良いです

		/// <summary>
		/// CopyRight 表示年
		/// </summary>
		protected const string str_copyright_year = "2016-2026";

		// 以上


		//--------------------------------------------------------
		// Assembly属性用定義
		//--------------------------------------------------------

		/// <summary>
		/// 会社名
		/// </summary>
		public const string company_name = "IxmeZo K.K.";

		/// <summary>
		/// アセンブリのFileバージョン
		/// <seealso cref="_filever_major"/>
		/// <seealso cref="_filever_minor"/>
		/// <seealso cref="_filever_revision"/>
		/// <seealso cref="_filever_build_number"/>
		/// </summary>
		public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;

		/// <summary>
		/// アセンブリの製品情報
		/// <seealso cref="_product_name"/>
		/// </summary>
		public const string product_name = _product_name;

		/// <summary>
		/// アセンブリのProductバージョン
		/// <seealso cref="_prodver_major"/>
		/// <seealso cref="_prodver_minor"/>
		/// <seealso cref="_prodver_revision"/>
		/// <seealso cref="_prodver_build_number"/>
		/// </summary>
		public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;

		/// <summary>
		/// アセンブリの法的商標名
		/// </summary>
		public const string legal_trademarks = _product_name + " is a registered trademark of " + company_name;

		/// <summary>
		/// アセンブリの著作権表示
		/// </summary>
		public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";

		/// <summary>
		/// アセンブリの説明
		/// </summary>
		public const string file_description = "Plug-in for Facebook";
	}
}
