/*
 * Loads the page's markup and shows the package family name and the IsAIFFmpegApp setting in two
 * text blocks, logging each step to the console.
 */
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

public sealed partial class HelloWorldPage : Page
{
    public HelloWorldPage()
    {
        System.Console.WriteLine(">>> HelloWorldPage: Constructor START");
        // Any exception from loading or reading settings is only logged, so the page is still
        // built, possibly with empty text.
        try
        {
            // Creates PackageInfoText and IsFFmpegAppText, so it must run before they are set.
            InitializeComponent();
            System.Console.WriteLine(">>> HelloWorldPage: InitializeComponent DONE");

            // Display Package Info
            PackageInfoText.Text = $"ID: {AppInfo.PackageFamilyName}";
            IsFFmpegAppText.Text = $"IsAIFFmpegApp: {AppGlobalSettings.IsAIFFmpegApp}";
            
            System.Console.WriteLine($">>> HelloWorldPage: PackageFamilyName = {AppInfo.PackageFamilyName}");
            System.Console.WriteLine($">>> HelloWorldPage: IsAIFFmpegApp = {AppGlobalSettings.IsAIFFmpegApp}");
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($">>> HelloWorldPage: EXCEPTION: {ex}");
        }
        System.Console.WriteLine(">>> HelloWorldPage: Constructor END");
    }
}
