namespace AssemblyDefinition
{
	/// <summary>
	/// このアプリケーション固有情報
	/// </summary>
	internal class LocalDefinition
	{
		//--------------------------------------------------------
		// Assembly属性用定義
		//--------------------------------------------------------

		/// <summary>
		/// CopyRight 表示年
		/// </summary>
		public const string copyright_year = "2016";

		/// <summary>
		/// アセンブリの説明
		/// </summary>
		public const string description = "Plug-in for Facebook";

		// 以上
	}
}
