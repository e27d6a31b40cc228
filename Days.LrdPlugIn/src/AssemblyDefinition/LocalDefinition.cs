namespace AssemblyDefinition
{
    internal class LocalDefinition
    {
        public const string copyright_year  = "2013";
        public const string description     = "Plugin Manager";   
    }
}
