/*
 * Holds the connection settings for a remote database reached over HTTP, plus a model for
 * information about that database.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public class CBLRemoteConfig
    {
        public string HostName { get; set; }

        public int? Port { get; set; }

        public string DbName { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Falls back to port 4984 when Port is null, so HostName "db" with no port gives "db:4984"
        /// and with Port 5000 gives "db:5000".
        /// </summary>
        public string Host => $"{HostName}:{Port ?? 4984}";
    }

    public class CBLRemoteDatabaseInfo
    {
        public string db_name { get; set; }

        public string server_uuid { get; set; }

        public string state { get; set; }

        public long? update_seq { get; set; }

        public long? committed_update_seq { get; set; }

        public long? purge_seq { get; set; }

        public bool? compact_running { get; set; }

        public long? instance_start_time { get; set; }

        public long? disk_format_version { get; set; }
    }
}
