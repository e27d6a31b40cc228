/*
 * Stand-in for the native licence ("watch") component EHRenderWatch.dll, which cannot be had here.
 * It exports the four entry points that CYLAREX.EDIUS.Hub.RenderService's XREWatchLoader declares, and it ALWAYS refuses:
 * no licence is ever found, the licence count stays 0, and no watch object is created.
 * It holds no key and checks nothing that could pass.
 */
#if defined(_WIN32)
#define EXPORT __declspec(dllexport)
#define CALL __stdcall
#else
#define EXPORT __attribute__((visibility("default")))
#define CALL
#endif

/* CLASS_E_NOTLICENSED: the code the Render Service reads as "not licensed". */
#define CLASS_E_NOTLICENSED ((int)0x80040112)

EXPORT int CALL CreateXREWatch(void **objXREWatch)
{
    if (objXREWatch)
        *objXREWatch = 0;
    return CLASS_E_NOTLICENSED;
}

EXPORT int CALL Ping(void **errorInfoJson)
{
    /* the error text stays as the caller set it (a BSTR it owns) */
    (void)errorInfoJson;
    return CLASS_E_NOTLICENSED;
}

EXPORT int CALL Pong(void)
{
    return CLASS_E_NOTLICENSED;
}

EXPORT int CALL PingCount(int bServer, int *pingCount)
{
    (void)bServer;
    if (pingCount)
        *pingCount = 0;
    return CLASS_E_NOTLICENSED;
}
