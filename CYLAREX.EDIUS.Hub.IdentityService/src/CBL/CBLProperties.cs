namespace CYLAREX.EDIUS.Hub.CBL
{
    /// <summary>
    /// Property names of the identity documents as stored in Couchbase Lite; the repository
    /// indexes and queries "name" and "docType" under the same names.
    /// </summary>
    public static class CBLProperties
    {
        public const string created = "created";
        public const string modified = "modified";
        public const string name = "name";
    }
}
