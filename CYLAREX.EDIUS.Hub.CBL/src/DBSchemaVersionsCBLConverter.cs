/*
 * Maps DBSchemaVersions to and from a Couchbase Lite dictionary as three integer fields:
 * breakingVersion, migrationVersion and modelVersion. Writing ignores both the former model and
 * the context, and sets every field on each write.
 */
using Couchbase.Lite;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.CBL
{
	public class DBSchemaVersionsCBLConverter : CBLConverter<DBSchemaVersions>
	{
		public DBSchemaVersionsCBLConverter()
		{
			SetModel = (dict, m, _, ctx) => dict.
													SetInt("breakingVersion", m.BreakingVersion).
													SetInt("migrationVersion", m.MigrationVersion).
													SetInt("modelVersion", m.ModelVersion);

			GetModel =	(dict, _) =>
						new()
						{
								BreakingVersion = dict.GetInt("breakingVersion"),
								MigrationVersion = dict.GetInt("migrationVersion"),
								ModelVersion = dict.GetInt("modelVersion"),
						};
		}
	}
}
