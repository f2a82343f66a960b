namespace WhisperUI.Tests;

/// <summary>The app's install folder (NativeResource.appxFolder: the test's own folder when unpackaged), where tests
/// put the programs that the code looks for there, linked to this machine's programs or to the stand-ins in stubs/.</summary>
public static class InstallFolder
{
    public static string Path => NativeResource.appxFolder;

    public static string LinkProgram(string relativePath, string target)
    {
        var full = System.IO.Path.Combine(Path, relativePath);
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
        if (File.Exists(full) || Directory.Exists(full)) File.Delete(full);
        File.CreateSymbolicLink(full, target);
        return full;
    }
}
