/*
 * Dialog code-behind for linking a device. The primary button checks the device code and name
 * against GlobalApp.Finder, stores the name under the code's key, and keeps the dialog open with a
 * message in Error when any step fails. The three bound properties raise PropertyChanged through
 * Set, and changing either input clears the previous error.
 */
using CommunityToolkit.WinUI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.Intrinsics;
using System.Text.Json;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Media.Core;
using Windows.Media.Editing;
using Windows.Media.Import;
using Windows.Storage;
namespace WhisperUI
{
    public sealed partial class TheContentDialog : ContentDialog, INotifyPropertyChanged
    {
        string _name;
        string _error;
        string _deviceCode;

        public TheContentDialog()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The deferral keeps the dialog from closing while the awaits run; it is completed in
            // finally.
            var def = args.GetDeferral();
            try
            {
                var finder = GlobalApp.Finder;
                // The code is checked first, so an unknown code reports "Invalid Device Code."
                // even when the name is also empty.
                var devices = await finder.GetValuesAsync("SMF_Devices_" + DeviceCode);
                if (devices.IsEmptyItems())
                {
                    Error = "Invalid Device Code.";
                    // Cancel keeps the dialog open so the user can correct the input.
                    args.Cancel = true;
                    return;
                }
                else if (string.IsNullOrEmpty(DeviceName))
                {
                    Error = "Device Name is Required.";
                    args.Cancel = true;
                    return;
                }
                else if (!await finder.SetValueAsync(finder.DevicesKeyFull(DeviceCode), DeviceName))
                {
                    Error = "Error happend.";
                    args.Cancel = true;
                    return;
                }
                else
                {
                    // After a successful write the devices key is read again and the dialog is
                    // allowed to close.
                    await finder.GetValuesAsync(finder.DevicesKey);
                }
            }
            catch (Exception)
            {
                Error = "Error happend.";
                args.Cancel = true;
            }
            finally
            {
                // When XamarinExtension.IsDROID is true the deferral is not completed; otherwise
                // any exception from Complete is swallowed so the handler does not throw.
                if (!XamarinExtension.IsDROID)
                {
                    try
                    {
                        def.Complete();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
        }

        public string DeviceName { get => _name;
            private set
            {
                Set(nameof(DeviceName), ref _name, value);
                // Clearing Error on edit removes a stale message; through Set this raises
                // PropertyChanged only if Error was not already empty.
                Error = string.Empty;
            }
        }
        public string Error { get => _error;
            private set
            {
                Set(nameof(Error), ref _error, value);
            }
        }
        public string DeviceCode { get => _deviceCode;
            private set
            {
                Set(nameof(DeviceCode), ref _deviceCode, value);
                Error = string.Empty;
            }
        }

        void Set<T>(string propertyName, ref T field, T value)
        {
            // An event fires only on a real change: null to null or "a" to "a" is silent, while
            // "a" to null or null to "a" raises it.
            if ((field == null && value != null) || (field != null && !field.Equals(value)))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private async void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            await XamarinExtension.TryOpenAsync(ForwarderEX.GetLink("scorpio-player-connect-device", "", "EditConnectDevice", "doc", false));
        }
    }
}
