/*
 * Shows a WebView2 that is owned by the shared view model. On load, the page detaches the control
 * from any earlier host through the stored callback and adds it here. A string navigation
 * parameter is written into the page's URL hash.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Text.Json;
using Windows.UI.ViewManagement;

namespace WhisperUI;

/// <summary>
/// A page that displays ariang.
/// </summary>
public sealed partial class Aria2NgPage : Page
{
    public Aria2NgPageViewModel VM = IOC.Container.GetInstance<Aria2NgPageViewModel>();

    public Aria2NgPage()
    {
        InitializeComponent();

        Loaded += Aria2NgPage_Loaded;
    }

    private async void Aria2NgPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();

        if (VM.WebView2 is not null)
        {
            // This runs the previous host's clear step so the control has no other parent when it
            // is added below.
            VM.Callback?.Invoke();
            webViewHost.Children.Add(VM.WebView2);

            VM.Callback = () => webViewHost.Children.Clear();
        }
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        string? targetPage = e.Parameter as string;
        if (targetPage is not null && VM.WebView2 is not null)
        {
            // Serializing to JSON turns the parameter into a quoted, escaped JavaScript string
            // literal.
            await VM.WebView2.CoreWebView2.ExecuteScriptAsync(
                $"window.location.hash = {JsonSerializer.Serialize(targetPage)};");
        }
    }
}
