#nullable enable

namespace CYLAREX.EDIUS.Hub.Models.Search
{
    // Operator in the condition
    public enum Operator
    {
        // and
        And,

        // or
        Or,

        // not
        Not,

        // all
        All,

        // equal
        Eq,

        // not equal
        Ne,

        // less than
        Lt,

        // less than or equal
        Lte,

        // greater than
        Gt,

        // greater than or equal
        Gte,

        // exists
        Exists,

        // in
        In,

        // contains
        Contains,

        // startsWith
        StartsWith,

        // endsWith
        EndsWith,

        // overlapped
        Overlapped
    }
}
