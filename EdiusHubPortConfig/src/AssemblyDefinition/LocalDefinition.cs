namespace AssemblyDefinition
{
    /// <summary>
    /// Assembly metadata for this tool.
    /// </summary>
    class LocalDefinition
    {
        public const string copyright_year = "2023";
        public const string description = "EDIUS Hub Port Config";
    }
}
