/*
 * Inherits the shared assembly constants and adds its own product-name and trademark strings.
 */
namespace AssemblyDefinition
{
    class DaysDefinition : GlobalDefinition
    {
        public const string days_product_name = "Lansadex";
        public const string days_legal_trademarks = "";
    }
}
