// Stand-in for the COM type library of the native licence component EHRenderWatch.dll (interop
// namespace EHRenderWatchLib), which cannot be had here. CYLAREX.EDIUS.Hub.RenderService names the interface only as the
// type of the watch object that CreateXREWatch would hand out; no member of it is called, and the
// native stand-in (EHRenderWatch.c) never hands one out.
namespace EHRenderWatchLib
{
    public interface IXREWatch
    {
    }
}
