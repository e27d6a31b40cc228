/*
 * Adds a product name constant and exposes the inherited trademark text under a second name.
 */
namespace AssemblyDefinition
{
    internal class DaysDefinition : GlobalDefinition
    {
        public const string days_product_name = "Lansadex";
        public const string days_legal_trademarks = legal_trademarks;
    }
}
