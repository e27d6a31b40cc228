namespace AssemblyDefinition
{
    class LocalDefinition
    {
        public const string copyright_year = "2023";                // Local copyright year
        public const string description ="Chorus Hub Queue Service"; // FileDescription
    }
}
