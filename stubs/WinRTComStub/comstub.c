/* Stands in for Windows' api-ms-win-core-com-l1-1-0.dll off Windows.
   CsWinRT's WinRTModule counts MTA usage through these two calls when the code first touches a WinRT class
   (ApplicationData.Current in SettingService, Package.Current in NativeResource.appxFolder, ...). Without the
   library its constructor throws, and the finalizer of the half-made object throws DllNotFoundException on the
   finalizer thread, which ends the test process at the next garbage collection. With it the module is made,
   the WinRT activation itself still fails (no api-ms-win-core-winrt) and the callers' fallbacks run.
   Build: gcc -shared -fPIC -o api-ms-win-core-com-l1-1-0.dll.so comstub.c  (put it next to the test dll) */
#include <stdint.h>

int32_t CoIncrementMTAUsage(void **cookie)
{
    if (cookie) *cookie = (void *)1;
    return 0; /* S_OK */
}

int32_t CoDecrementMTAUsage(void *cookie)
{
    (void)cookie;
    return 0; /* S_OK */
}
