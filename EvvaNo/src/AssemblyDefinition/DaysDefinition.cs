namespace AssemblyDefinition
{
	/// <summary>
	/// このアプリケーション固有情報
	/// </summary>
	internal class DaysDefinition : GlobalDefinition
	{
		/// <summary>
		/// 製品名
		/// </summary>
		public const string days_product_name = "Lansadex";

		/// <summary>
		/// 法的商標名なし
		/// </summary>
		public const string days_legal_trademarks = "";	// Lansadex Client は法的商標制名不要

		// 以上
	}
}
