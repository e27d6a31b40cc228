namespace AssemblyDefinition
{
    /// <summary>
    /// Per-assembly constants. The description repeats file_description from GlobalDefinition.
    /// </summary>
    internal class LocalDefinition
    {
        public const string copyright_year  = "2020";
        public const string description     = "Plug-in for S3 Upload";
    }
}
