/*
 * Hosts the translation page: it gives its view model callbacks for the XAML root and for swapping
 * the message list on the UI thread, and rearranges its grid when the app runs as the subtitle
 * translator. In an Uno 5 build it gives the theme view model fixed dark and light colours and
 * lets it paint the page background through a callback. Navigation may pass a transcription result
 * that seeds the view model's file name and text. On load the page may copy an API key from a
 * plugin settings file before the view model loads, and dropped files go to the view model one at
 * a time.
 */
using static dalnefen.Toolkit14.SetttingsGroup;
using Microsoft.UI.Xaml.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DORTAREL.Toolkit.Std;
using DORTAREL.Toolkit.Std.Apps;
using System;
using System.Data.Common;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using WinRT;
using WhisperUI.Apps.WhisperUI;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;

namespace WhisperUI;

public sealed partial class TranslatePage : Page
{
    public TranslatePageViewModel VM = IOC.Container.GetInstance<TranslatePageViewModel>();
    public ThemeColorViewModel ThemeColorVM = IOC.Container.GetInstance<ThemeColorViewModel>();
    public TranslatePage()
    {
        this.InitializeComponent();
        VM.GetXamlRootCallback = () => { return this.XamlRoot; };

        this.Loaded += EditorPage_Loaded;
        VM.ResetMessageCallback = (c) =>
        {
            IOC.RunAtUI(() =>
            {
                // Clearing the source first makes the list rebuild even when the same collection
                // instance is passed again.
                msgSource.ItemsSource = null;
                msgSource.ItemsSource = c;
            });
        };

        if (AppGlobalSettings.IsSubtitleTranslatorApp)
        {
            topLogo.Visibility = Visibility.Visible;
            rootContent.Margin = new Thickness(0, 72, 0, 0);
            // With the star widths 2 and 1 and an auto third column, 900 units left after the auto
            // column split into 600 and 300.
            columDef1.Width = new GridLength(2, GridUnitType.Star);
            columDef2.Width = new GridLength(1, GridUnitType.Star);
            columDef3.Width = GridLength.Auto;

            Grid.SetColumn(actionSection, 2);
            Grid.SetColumn(dragDropSection, 0);
            Grid.SetColumn(settingsGrid, 1);
            Grid.SetColumn(itemsSection, 0);
            actionSection.VerticalAlignment = VerticalAlignment.Bottom;
        }

        if (AppGlobalSettings.IsUno5App)
        {
            ThemeColorVM.GetXamlRootCallback = () => { return this.XamlRoot; };
            ThemeColorVM.DarkThemeColor = (41, 43, 48);
            ThemeColorVM.LightThemeColor = (219, 219, 219);

            ThemeColorVM.BrushCallback = c =>
            {
                this.Background = c;
            };
            ThemeColorVM.ReloadThemeColor();
        }
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Any parameter that is not a TranscribeResult gives null here, so the current text is
        // left unchanged.
        var msg = e.Parameter as TranscribeResult;
        if (msg != null && msg.JSON.IsNotEmptyItems())
        {
            VM.SuggestFile = msg.DisplayName;
            VM.TextContent = msg.JSON;
        }
    }

    private async void EditorPage_Loaded(object sender, RoutedEventArgs e)
    {
        // The key is copied only while the view model has no items. Any exception goes to
        // TrackError, and LoadAsync still runs afterwards.
        if (VM.Items.IsEmptyItems())
        {
            try
            {
                var content = DataPath.PluginToolkit14.WhisperUIPluginDLL.TryCombinePath("setting.json").ReadFileText();
                var setting = JsonConvert.DeserializeObject<SetttingsGroupEnv>(content);
                var apikey = setting.Settings.SelectMany(c => c.Items).FirstOrDefault(c => c.Key == "OpenAI_APIKey").ValueContent;
                var key = new ValueContentKey();
                key.Key = "OpenAI_APIKey";
                key.Content = apikey;
                IOC.Container.GetInstance<SettingViewModel>().ReplaceSettingValue(key);
            }
            catch (Exception ex)
            {
                ex.TrackError();
            }
        }
        await VM.LoadAsync();
    }

    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Every drag over the grid is accepted as a link, so a drop is always allowed, whatever it
        // carries.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        // Only storage-item drops are handled. Each item goes to TryAddStorageItem in the order
        // given.
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                foreach (var storageItem in items)
                {
                    VM.TryAddStorageItem(storageItem);
                }
            }
        }
    }
}
