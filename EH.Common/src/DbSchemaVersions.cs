/*
 * Three-part database schema version with JSON property names, a copy constructor and an ordering.
 * The ordering compares the breaking part first, then the migration part, then the model part.
 */
namespace CYLAREX.EDIUS.Hub
{
	public class DBSchemaVersions : IComparable<DBSchemaVersions>
	{
		[System.Text.Json.Serialization.JsonPropertyName("breakingVersion")]
		public int BreakingVersion { get; set; }
		[System.Text.Json.Serialization.JsonPropertyName("migrationVersion")]
		public int MigrationVersion { get; set; }
		[System.Text.Json.Serialization.JsonPropertyName("modelVersion")]
		public int ModelVersion { get; set; }

		public DBSchemaVersions() { }

		public DBSchemaVersions(DBSchemaVersions v)
		{
			BreakingVersion = v.BreakingVersion;
			MigrationVersion = v.MigrationVersion;
			ModelVersion = v.ModelVersion;
		}

		public DBSchemaVersions(int breakingVersion, int migrationVersion, int modelVersion)
		{
			this.BreakingVersion = breakingVersion;
			this.MigrationVersion = migrationVersion;
			this.ModelVersion = modelVersion;
		}

		/// <summary>
		/// For example, 2, 1 and 5 give "2.1.5".
		/// </summary>
		public string ToDottedString() 
			=> $"{BreakingVersion}.{MigrationVersion}.{ModelVersion}";

		/// <summary>
		/// Returns the difference of the first part that differs, so only its sign counts. 2.1.5
		/// against 2.3.0 gives -2. A null other throws NullReferenceException.
		/// </summary>
		public int CompareTo(DBSchemaVersions? other)
		{
			if(this.BreakingVersion!=other!.BreakingVersion) return this.BreakingVersion - other.BreakingVersion;
			if(this.MigrationVersion!=other!.MigrationVersion) return this.MigrationVersion - other.MigrationVersion;
			return this.ModelVersion - other.ModelVersion;
		}
	}
}
