/*
 * Page code-behind that takes its view model from the IOC container and shows a
 * connection-settings dialog on a button click.
 */
using Microsoft.UI.Xaml.Controls;
using System;
using System.Net.Http.Headers;
using Windows.Storage.Pickers;

namespace WhisperUI;

public sealed partial class EmailExporterPage : Page
{
    public EmailExporterPageViewModel VM = IOC.Container.GetInstance<EmailExporterPageViewModel>();

    public EmailExporterPage()
    {
        this.InitializeComponent();
    }

    private async void OpenConnectionSettingsDialog_Click(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        EmailConnectionSettingsDialog dialog = new EmailConnectionSettingsDialog();
        // WinUI 3 content dialogs need the page's XamlRoot set before ShowAsync, or showing the
        // dialog fails.
        dialog.XamlRoot = this.XamlRoot;

        ContentDialogResult result = await dialog.ShowAsync();
    }
}
