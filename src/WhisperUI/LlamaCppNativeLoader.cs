/*
 * Loads the llama.cpp native library for LLamaSharp once per process. It picks the first path in
 * NativeResource.LlamaCppNativeDlls whose parent directory name, lowercased, contains the chosen
 * variant ("avx2" unless AppGlobalSettings.NativeLibrary is set), falling back to the first listed
 * path. It then registers that path with NativeLibraryConfig and calls into the native API so the
 * library is resolved now.
 */
using dalnefen.Toolkit14;

using LLama.Native;


using System.Linq;
using System.Runtime.InteropServices;

namespace WhisperUI
{
    public static class LlamaCppNativeLoader
    {
        static bool nativeLoaded = false;

        public static void Initialize()
        {
            
            if (!nativeLoaded)
            {
                // The flag is set before loading, so later calls return at once even if this
                // attempt throws.
                nativeLoaded = true;

                var nativeLibraries = NativeResource.LlamaCppNativeDlls;
                string defaultDll = "avx2";
                if(AppGlobalSettings.NativeLibrary.IsNotEmptyItems())
                    defaultDll = AppGlobalSettings.NativeLibrary;

                string? fileToLoad = nativeLibraries.FirstOrDefault(c => new FileInfo(c).Directory.Name.ToLower().Contains(defaultDll)) ?? nativeLibraries.FirstOrDefault();

                LLama.Native.NativeLibraryConfig.All.WithLibrary(fileToLoad, null);

                NativeApi.llama_empty_call();
            }

            

        }
    }
}
