/*
 * Keys for the entries of an undo or redo record, numbered 0 to 6 in declared order.
 */
namespace Days.LrdConstant
{
    public enum LrdUndoRedoItem
    {
        OperationString,
        ReOperationString,
        UndoOperation,
        RedoOperation,
        SelectedItems,		// string[]
        DatebaseOperation,
        Argument,          // bool[]
    }
}
