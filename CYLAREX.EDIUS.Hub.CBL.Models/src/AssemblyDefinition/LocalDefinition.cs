namespace AssemblyDefinition
{
  /// <summary>
  /// Per-assembly values read by GlobalDefinition.
  /// </summary>
  class LocalDefinition
  {
    public const string copyright_year = "2021";
    public const string description = "Chorus Hub";
  };
}
