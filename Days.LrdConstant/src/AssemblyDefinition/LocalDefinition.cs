namespace AssemblyDefinition
{
    /// <summary>
    /// Assembly constants for this library; the description is taken from GlobalDefinition so both
    /// stay equal.
    /// </summary>
    internal class LocalDefinition
    {
        public const string copyright_year = "2013";
        public const string description = GlobalDefinition.file_description;   
    }
}
