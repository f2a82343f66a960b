/*
 * Hosts a WebView2 control kept by a view model from the IOC container, and moves that control
 * into this page's panel on each load. On load, the previous host's detach callback runs first,
 * then the control is added here and the callback is replaced with one that clears this page's
 * panel. A string navigation parameter is set as the web page's location hash. When files are
 * dropped, the text of the first readable file that passes the emptiness check is sent through the
 * hub's post callback.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.DataTransfer;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;

namespace WhisperUI;

public sealed partial class NotepadPage : Page
{
    public NotepadPageViewModel VM = IOC.Container.GetInstance<NotepadPageViewModel>();

    public NotepadPage()
    {
        this.InitializeComponent();
        this.Loaded += Aria2NgPage_Loaded;
    }



    private void Grid_DragOver(object sender, DragEventArgs e)
    {
        // Setting an accepted operation is what lets the drop reach Grid_Drop.
        e.AcceptedOperation = DataPackageOperation.Link;
    }

    private async void Grid_Drop(object sender, DragEventArgs e)
    {
        if (e.DataView.Contains(StandardDataFormats.StorageItems))
        {
            var items = await e.DataView.GetStorageItemsAsync();
            if (items.Count > 0)
            {
                if (items.Any(c => c.IsOfType(StorageItemTypes.File)))
                {
                    // Process each file one at a time
                    foreach (var item in items)
                    {
                        // Check if the item is a file
                        if (item is StorageFile file)
                        {
                            // Read failures are swallowed, so the loop simply moves on to the next
                            // dropped item.
                            try
                            {
                                // Read the text contents of the file
                                var data = await FileIO.ReadTextAsync(file);

                                // Check if the input is not empty
                                if (data.IsNotEmptyItems())
                                {
                                    VM.WebView2Hub.PostMessageCallback?.Invoke(data);
                                    // Only the first usable file is sent; any later dropped files
                                    // are ignored.
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }
    }

    private async void Aria2NgPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();

        
        if (VM.WebView2 != null)
        {
            // An element can have only one parent, so the previous host's panel must release the
            // control before it is added here.
            VM.Callback?.Invoke();
            webViewHost.Children.Add(VM.WebView2);
            VM.Callback = () =>
            {
                webViewHost.Children.Clear();
            };
        }
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        string code = (e.Parameter as string);
        // 每次进入页面，通过参数 #xxx-xxx 跳转到对应位置
        if (code != null && VM.WebView2 != null)
        {
            // Serializing turns code into a quoted, escaped JavaScript string, so "#a-b" becomes
            // window.location.hash = "#a-b";.
            await VM.WebView2.CoreWebView2.ExecuteScriptAsync("window.location.hash = " + JsonSerializer.Serialize(code) + ";");
        }
    }
}
