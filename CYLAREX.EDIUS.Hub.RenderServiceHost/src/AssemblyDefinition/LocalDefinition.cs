/*
 * Holds per-assembly constants; GlobalDefinition reads description as the file description.
 */
namespace AssemblyDefinition
{
    class LocalDefinition
    {
        public const string copyright_year = "2018";
        public const string description = "Chorus Hub Render Service";
    }
}
