/*
 * Identifies balloon notices for import, copy, register and upload stages, plus a few warnings and
 * a log event. The values are implicit, 0 to 19, so inserting a member shifts every later one.
 */
namespace Days.LrdConstant
{
    public enum LrdBallonMessage
    {
        StartImport,
        CancelImport,
        FinishImport,
        StartCopy,
        CancelCopy,
        FinichCopy,
        StartRegister,
        CancelRegister,
        FinishRegister,
        StartUpload,
        CancelUpload,
        FinishUpload,
        FailUpload,
        Notexist,
        AlreadyExistRegister,
        FinishUploadMulti,
        BulkImport,
        CancelBulkImport,
        CannotRegister,
        Log_Event
    }
}
