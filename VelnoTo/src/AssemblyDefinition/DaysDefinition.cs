/*
 * Derived assembly constants adding a product name and an empty trademark string.
 */
namespace AssemblyDefinition
{
    internal class DaysDefinition : GlobalDefinition
    {
        public const string days_product_name       = "Lansadex";
        public const string days_legal_trademarks   = "";
    }
}
