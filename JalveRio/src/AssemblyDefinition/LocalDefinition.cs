/*
 * Supplies the description text that GlobalDefinition exposes as its file description.
 */
namespace AssemblyDefinition
{
    class LocalDefinition
    {
        public const string copyright_year = "2013";
        public const string description = "Common Control Class";
    }
}
