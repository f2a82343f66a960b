/* Stand-in for the two COM functions of Windows' api-ms-win-core-com-l1-1-0.dll that CsWinRT's module object
 * (WinRT.WinRTModule) calls when anything first touches WinRT. Off Windows the rest of WinRT is missing, so that
 * first touch throws where it is made (and the app's code catches it); without these two functions the object's
 * finalizer would end the process later. The tests build this file with cc and load it for WinRT.Runtime. */
int CoIncrementMTAUsage(void **cookie)
{
    *cookie = 0;
    return 0;
}

int CoDecrementMTAUsage(void *cookie)
{
    (void)cookie;
    return 0;
}
