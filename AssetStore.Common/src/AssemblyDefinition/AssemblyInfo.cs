namespace AssemblyDefinition
{
	// 共通アセンブリ定義情報
	class LocalDefinition
    {
        public const string copyright_year = "2020";
        public const string description = "Chorus Hub Asset Store";
    }

#pragma warning disable CS0414  // 「private readonly に値が代入されましたが、その値が使用されることはありません」を無視する

    class GlobalDefinition
    {
		#region アセンブリ情報

        // アセンブリバージョン、ファイルバージョン、ビルド年月日　（リソースバージョンは同期していること）
		protected const string _build_year      = "2026";
        protected const string _build_month     = "10";
        protected const string _build_day       = "20";
        protected const string _filever_major   = "11";
		protected const string _filever_minor   = "5";
		protected const string _filever_revision = "1";
		protected const string _filever_build_number = "22591";
		protected const string _prodver_major   = "11";
		protected const string _prodver_minor   = "5";
		protected const string _prodver_revision = "1";
		protected const string _prodver_build_number = "22591";

        #endregion
        #region リソース

        protected const string _this_year  = "2026";   // 年号だけ必要なところで使う
        protected const string _product_name        = "EDIUS";
        protected const string str_copyright_year   = "2020-2026";
        // 会社・製品情報
        public const string company_name    = "Contoso Media K.K.";
        public const string file_version    = $"{_filever_major}.{_filever_minor}.{_filever_revision}.{_filever_build_number}";
        public const string product_name    = _product_name;
        public const string product_version = $"{_prodver_major}.{_prodver_minor}.{_prodver_revision}.{_prodver_build_number}";
        public const string legal_trademarks = $"{_product_name} is a registered trademark of {company_name}";
        public const string legal_copyright    = $"Copyright (C) {str_copyright_year} {company_name} All rights reserved.";
        #region この決め打ちはなんとかしたい C++プロジェクトからのリソース処理に使用
        public const string file_description = LocalDefinition.description;  // 一応、プロジェクトで設定されるデフォルトが定義されている値はリソースでは設定しない
		#endregion

        #endregion

    }
#pragma warning restore CS0414
}
