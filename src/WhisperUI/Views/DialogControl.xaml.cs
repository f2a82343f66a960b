/*
 * A dialog control collects a device code and a device name, and it shows a list of selectable
 * actions. Submitting, either from the dialog's primary button or from SecondCommand, does three
 * things in order: it checks that the upper-cased code has entries in GlobalApp.Finder, stores the
 * name under that device's key, and re-reads the devices key. It then runs FirstCommand, which
 * calls RemoveCallBack. Bound properties raise PropertyChanged through Set on the calling thread,
 * while GenericRaisePropertyChanged moves the event onto the UI thread when needed.
 */
using dalnefen.Toolkit14;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using MoviesFinder;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using Windows.Foundation;
using Windows.Graphics.Capture;
using Windows.Graphics.DirectX;
using Windows.Storage;
using Windows.UI.WebUI;
using static CliWrap.Cli;
using static System.Net.Mime.MediaTypeNames;
using static System.SystemExtension;
using static dalnefen.Toolkit14.XamarinExtension;

#nullable disable

namespace WhisperUI;

public sealed partial class DialogControl : Microsoft.UI.Xaml.Controls.UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Entries are added by AddAction, and each one pairs a label with a payload and a callback.
    /// </summary>
    public ObservableCollection<SelectionItem> Items { get; set; } = new();
    SimpleCommand FirstCommand;
    SimpleCommand SecondCommand;
    /// <summary>
    /// FirstCommand calls this after a successful submit; if it is null, the exception is tracked
    /// and does not propagate.
    /// </summary>
    public Action RemoveCallBack;

    public DialogControl()
    {
        FirstCommand = new SimpleCommand((o) =>
        {
            try
            {
                RemoveCallBack();
            }
            catch (Exception e)
            {
                XamarinExtension.TrackError(e);
            }
        });
        // Passes null sender and args, so no deferral is taken and Cancel is never set; a failure
        // shows up only through Error.
        SecondCommand = new SimpleCommand(async (o) =>
        {
            try
            {
                ContentDialog_PrimaryButtonClick(null, null);
            }
            catch (Exception e)
            {
                XamarinExtension.TrackError(e);
            }
        });
        this.InitializeComponent();

        base.Loaded += Page_Loaded;
        base.Unloaded += BlurSheetControl_Unloaded;
    }

    /// <summary>
    /// This is true when the caller is not on the control's dispatcher thread.
    /// </summary>
    public bool NeedDispather => !base.DispatcherQueue!.HasThreadAccess;

    void BlurSheetControl_Unloaded(object sender, RoutedEventArgs e)
    {
        var movie = AppGlobalSettings.SMF_MovieDetailPage_FrameBlur;
    }
    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
        // Remove the Loaded event handler
        this.Loaded -= Page_Loaded;
        
        var movie = AppGlobalSettings.SMF_MovieDetailPage_FrameBlur;
    }

    /// <summary>
    /// The label is computed once, when the item is added; the stored Action ignores its argument
    /// and calls action with the captured item.
    /// </summary>
    public void AddAction<T>(T item, Action<T> action, Func<T, string> labelFunc) where T : class =>
        Items.Add(new SelectionItem { DisplayName = labelFunc(item), Payload = item, Action = (o) =>
        {
            action(item);
        } });

    public event PropertyChangedEventHandler PropertyChanged;
    public void GenericRaisePropertyChanged(string propertyName)
    {
        // Raises the event directly on the UI thread, and otherwise queues it with IOC.RunAtUI.
        if (!NeedDispather)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        else
            IOC.RunAtUI(() =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            });
    }

    private void TheContentDialog_Loaded(object sender, RoutedEventArgs e)
    {
        root.AddBlurToGrid("DialogControl", RequestedTheme.ToString());
    }

    private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The deferral keeps the dialog waiting during the async checks; it is null when invoked
        // from SecondCommand.
        var deferral = args?.GetDeferral();
        try
        {
            var app = IOC.Container.GetInstance<IAppSettings>();
            // Lookup and write use the same upper-cased key, so "ab12" queries "SMF_Devices_AB12";
            // a null code stays null.
            var c = DeviceCode?.ToUpper();
            if ((await GlobalApp.Finder.GetValuesAsync("SMF_Devices_" + c)).IsEmptyItems())
            {
                Error = "InvalidDeviceCode".Translate();
                // Cancelling keeps the dialog open so that the Error text stays visible.
                if (args != null)
                    args.Cancel = true;
                return;
            }
            // The stored value is DeviceName passed through IfEmptyUse with the code; a false
            // result counts as a failed save.
            if (!await GlobalApp.Finder.SetValueAsync(GlobalApp.Finder.DevicesKeyFull(c), DeviceName.IfEmptyUse(c)))
            {
                Error = "Error_Title".Translate();
                if (args != null)
                    args.Cancel = true;
                return;
            }
         // Re-reads the devices key before the dialog closes; the result is discarded.
         await GlobalApp.Finder.GetValuesAsync(GlobalApp.Finder.DevicesKey);
            FirstCommand.Execute(null);
        }
        catch (Exception e)
        {
            e.TrackError();
        }
        finally
        {
            // Completing the deferral in finally releases the dialog even when an exception was
            // tracked.
            deferral?.Complete();
        }
    }

    private void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
    }
    string _name;
    string _error;
    /// <summary>
    /// Changing the name or the code clears any earlier error message.
    /// </summary>
    public string DeviceName { get => _name; private set { Set(nameof(DeviceName), ref _name, value); Error = string.Empty; } }
    public string Error { get => _error; private set => Set(nameof(Error), ref _error, value); }
    string _deviceCode;
    public string DeviceCode { get => _deviceCode; private set { Set(nameof(DeviceCode), ref _deviceCode, value); Error = string.Empty; } }

    void Set<T>(string propertyName, ref T field, T value)
    {
        // Raises the event only on a real change: null to null raises nothing, while "a" to null
        // or null to "a" raises it.
        if (field == null && value != null || field != null && !field.Equals(value))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    async void HyperlinkButton_Click(object sender, RoutedEventArgs e)
    {
        // Opens the help document about connecting a device.
        await XamarinExtension.TryOpenAsync(ForwarderEX.GetLink("scorpio-player-connect-device", reason: "HowToConnectDevice", type: "doc"));
    }
}
