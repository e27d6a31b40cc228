/*
 * Supplies META() expressions for id, revision and CAS, built new on each read, and detects
 * expressions based on META.
 */
using System;

namespace CYLAREX.EDIUS.Hub.N1ql
{
    public static class N1qlMeta
    {
        public static IN1qlMetaExpr ID => new IN1qlMetaExpr("META().id");
        public static IN1qlMetaExpr RevisionID => new IN1qlMetaExpr("META().revisionID");
        public static IN1qlMetaExpr CAS => new IN1qlMetaExpr("META().cas");

        public static bool IsID(IN1qlExpr expr)
        {
            return IsID(expr?.Statement);
        }

        public static bool IsID(string expr)
        {
            // This checks only the prefix, so RevisionID and CAS also count; a null input gives
            // false.
            return expr?.StartsWith("META(") == true;
        }
    }
}
