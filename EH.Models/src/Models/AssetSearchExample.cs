/*
 * Serves as the base class for the search example filters. It adds to AssetExample a nested ID
 * service whose asset, association and clip ID methods return values from pools built in its own
 * fields.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;

namespace CYLAREX.EDIUS.Hub.Models
{
	[ExcludeFromCodeCoverage]
	public class AssetSearchExample : AssetExample
	{
		public AssetSearchExample()
		{ }

		protected class AssetSearchExampleIDService : ExampleIDService
		{
			/// <summary>
			/// Each ID kind gets its own pool, seeded with a fixed string, so the three kinds never
			/// draw from a shared source.
			/// </summary>
			ExampleIDService.Pool assetIds = new ExampleIDService.Pool2("d86b26d61897420aa660a99f74048350");
			ExampleIDService.Pool assocIds = new ExampleIDService.Pool2("069e6bdd19394bf584bcf75f4a968c73");
			ExampleIDService.Pool clipIds = new ExampleIDService.Pool2("de3234589197484cafaa28a8af5f412f");

			public override string CreateNewAssetID() => assetIds.pop();
			public override string CreateNewAssociationID() => assocIds.pop();
			public override string CreateNewClipID() => clipIds.pop();
		}
	}
}
