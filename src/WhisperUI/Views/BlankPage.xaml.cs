/*
 * Once the page loads, it asks ConstantValues for the settings.json group, swallowing any
 * exception so a failure there never escapes the Loaded handler.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.AppNotifications;
using System;

namespace WhisperUI;

public sealed partial class BlankPage : Page
{

    public BlankPage()
    {
        this.InitializeComponent();
        this.Loaded += MainPage_Loaded;
    }

    private void MainPage_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        try
        {
            ConstantValues.GetGroup("settings.json", true);
        }
        catch (Exception)
        {
        }
    }

    
}
