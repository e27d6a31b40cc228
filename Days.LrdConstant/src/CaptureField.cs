/*
 * Capture field choices: whole frame is 0, then even and odd fields take 1 and 2.
 */
namespace Days.LrdConstant
{
    public enum CaptureField
    {
        CaptureFieldFrame = 0,
        CaptureFieldEven,
        CaptureFieldOdd
    }
}
