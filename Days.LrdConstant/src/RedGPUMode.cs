/*
 * GPU processing choice with explicit values: 0 for not used, 1 for OpenCL, 2 for CUDA.
 */
namespace Days.LrdConstant
{
    public enum RedGPUMode
    {
        RedGPUMode_NotUse = 0,
		RedGPUMode_OpenCL = 1,
		RedGPUMode_CUDA = 2,
    }
}
