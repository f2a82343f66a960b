using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;

namespace WhisperUI;

/// <summary>
/// Root page of the AI PhotoOps app: add images, describe the edit, let the AI process them and save the results.
/// </summary>
public sealed partial class AIPhotoOpsPage : Page
{
    public AIPhotoOpsPageViewModel VM { get; }

    public AIPhotoOpsPage()
    {
        VM = IOC.Container.GetInstance<AIPhotoOpsPageViewModel>();
        InitializeComponent();

        VM.GetXamlRootCallback = () => XamlRoot;
        VM.RelativeProgress = relativeProgressBar;
        VM.RelativeProgress.MinDuration = TimeSpan.FromSeconds(60);

        Loaded += Page_Loaded;
    }

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = DataPackageOperation.Copy;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        await VM.HandleDropAsync(e.DataView);
    }
}
