/*
 * Hosts the dictation page: it gets its view model from the container, gives it the page's
 * XamlRoot through a callback, and loads it once the page is loaded.
 */
using System.ComponentModel;
using ComputeSharp.SwapChain.Shaders;
using ComputeSharp.WinUI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Platform;
using WinUIEx;

namespace WhisperUI;

public sealed partial class DictationPage
: Page
{
    private AnimatedComputeShaderPanel panel;

    public DictationPageViewModel VM = IOC.Container.GetInstance<
        DictationPageViewModel
    >();

    public DictationPage()
    {
        this.InitializeComponent();

        this.Loaded += this.DictationPage_Loaded;

        //set in view model
        this.VM.GetXamlRootCallback = () => this.XamlRoot;
    }

    /// <summary>
    /// Loaded fires after the page joins the visual tree, so XamlRoot is available when the view
    /// model loads.
    /// </summary>
    private async void DictationPage_Loaded(object sender, RoutedEventArgs e)
    {
        await this.VM.LoadAsync();
    }

    private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Checks recording state on every property change, whichever property changed, and pauses
        // the shader panel while not recording.
        this.panel.IsPaused = !this.VM.IsRecording;
    }
}
