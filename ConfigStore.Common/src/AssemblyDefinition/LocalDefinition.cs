namespace AssemblyDefinition
{
    class LocalDefinition
    {
        /// <summary>
        /// Year kept as a string so it can be joined into other string constants.
        /// </summary>
        public const string copyright_year = "2021";
        /// <summary>
        /// Used as the file description in the global definition.
        /// </summary>
        public const string description = "Chorus Hub Config Store";
    }
}
