/*
 * Key strings for reading document metadata from results: id, revision ID, sequence and deleted
 * flag, kept in one place so every caller uses the same names.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public static class MetaResult
    {
        public static string ID
        {
            get
            {
                return "id";
            }
        }

        public static string RevisionID
        {
            get
            {
                return "revisionID";
            }
        }

        public static string Sequence
        {
            get
            {
                return "sequence";
            }
        }

        public static string IsDeleted
        {
            get
            {
                return "deleted";
            }
        }
    }
}
