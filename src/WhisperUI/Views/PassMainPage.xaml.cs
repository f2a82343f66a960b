/*
 * Shows the user's saved accounts in a searchable list and lets them add, edit, remove, export and
 * import those accounts. The list is loaded from AccountService, sorted by name, into listview as
 * an ObservableCollection; most edits write to AccountService and then reload that collection. The
 * constructor shows the time since the last sync, listens for roaming data changes and applies the
 * sound setting. The settings button registers the export, import and remove-all handlers in
 * ConstantValues.NativeHandlers before it opens the settings dialog, so those handlers act on this
 * page's list.
 */
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using ParallaxGalleryControl;
using PasswordHello.Models;
using PasswordHello.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.Devices.Input;
using Windows.Foundation;
using Windows.Media;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Provider;
using Windows.UI.Notifications;
using WinUIEx;

namespace WhisperUI;
public sealed partial class PassMainPage : Page, INotifyPropertyChanged
{
    /// <summary>
    /// Read once when the page is created; the copy buttons apply it to whichever copy icon was
    /// used last. The `as` cast gives null if the resource is not a SolidColorBrush.
    /// </summary>
    private Brush _sysBrush = Application.Current.Resources["SystemControlHighlightAccentBrush"] as SolidColorBrush;

    public PassMainPage()
    {
        InitializeComponent();

        Loaded += MainPage_Loaded;

        // Defaulting to now means a missing setting gives a zero span, which formats as "0m" and
        // leaves the label empty.
        var d = SettingService.GetDateTime("LASTUPDATE", DateTime.Now);

        // For example, a sync 5 minutes ago gives "5m" and the label is shown; one under a minute
        // ago gives "0m" and nothing is shown.
        var hhwLong = HowLongFromNow(d);
        if (hhwLong != "0m")
        {
            LastUpdate_TextBlock.Text = $"{"LASTUPDATE".Translate()}: {HowLongFromNow(d)}";
        }

        // Subscribing lets a roaming sync from another device refresh this page.
        try
        {
            ApplicationData.Current.DataChanged += Current_DataChanged;
        }
        catch (Exception)
        {
            // unpackaged (WindowsPackageType None): no ApplicationData whose roaming data could change
        }
        // UseSound defaults to true; when it is off, the platform decides whether element sounds
        // play instead of forcing them on.
        if (SettingService.Get<bool>("UseSound", true) is true)
        {
            ElementSoundPlayer.State = ElementSoundPlayerState.On;
        }
        else
        {
            ElementSoundPlayer.State = ElementSoundPlayerState.Auto;
        }
    }

    private async void Current_DataChanged(ApplicationData sender, object args)
    {
        // The DataChanged event is not guaranteed to arrive on the UI thread, and this work
        // touches listview and XamlRoot, so it is queued on the page's dispatcher.
        DispatcherQueue.TryEnqueue(new DispatcherQueueHandler(async () =>
        {
            // reset sync time
            SettingService.SetDateTime("LASTUPDATE", DateTime.Now);

            UpdateAccountList();

            await WinUI3Helper.DisplayDialogAsync(XamlRoot, "SYNCSUCCESS".Translate());
        }));
    }

    /// <summary>
    /// A span under 60 minutes gives whole minutes, for example 59.9 minutes gives "59m". Under 24
    /// hours gives whole hours: 125 minutes is 2.08 hours, so "2h". Anything older gives a short
    /// month and day. A start time in the future makes a negative span, which falls into the
    /// minutes branch.
    /// </summary>
    private string HowLongFromNow(DateTime start)
    {
        var span = DateTime.Now - start;
        if (span.TotalMinutes < 60)
        {
            return $"{(int)span.TotalMinutes}m";
        }

        if (span.TotalHours < 24)
        {
            return $"{(int)span.TotalHours}h";
        }

        // A fixed en-US culture makes the "m" pattern come out as the full month name, a space and
        // the day number, so Split yields exactly those two parts whatever the UI culture is.
        var parts = string.Format(new CultureInfo("en-us"), "{0:m}", start).Split();
        var month = parts[0].Substring(0, 3);
        var day = parts[1];
        return month + " " + day;
    }

    private void MainPage_Loaded(object sender, RoutedEventArgs e)
    {
        UpdateAccountList();
    }

    public void UpdateAccountList()
    {
        // Each call replaces ItemsSource with a new collection, which clears the current
        // selection. The other handlers cast ItemsSource to this collection type, so it has to
        // have run first, which the Loaded handler ensures.
        listview.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<Account>(AccountService.GetAccounts().OrderBy(c => c.Name));
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public void GenericRaisePropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #region UI
    private void menuBtn_Tapped(object sender, TappedRoutedEventArgs e)
    {
        Splitter.IsPaneOpen = !Splitter.IsPaneOpen;
    }

    private void BTN_ADD_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // The new account is stored first, then the list is rebuilt, then it is selected by Id,
        // because the rebuilt list comes from AccountService and not from this object.
        var newAccount = new Account() { Name = "PasswordHello_NEW_ITEM".Translate() };
        AccountService.Add(newAccount);
        UpdateAccountList();

        listview.SelectedItem = ((System.Collections.ObjectModel.ObservableCollection<Account>)listview.ItemsSource).FirstOrDefault(c => c.Id == newAccount.Id);
    }

    private async void BTN_REMOVE_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // Nothing is removed unless the confirm button is pressed. The account is then deleted
        // from the store and from the bound collection directly, so the list keeps its order
        // without a reload.
        await WinUI3Helper.DisplayDialogAsync(XamlRoot, "PasswordHello_CONFIRM_REMOVE".Translate(), primary: new WinUI3Helper.DialogButtonAction("PasswordHello_CONFIRM_REMOVE_Confirm".Translate(), () =>
        {
            AccountService.Remove(listview.SelectedItem as Account);
            ((System.Collections.ObjectModel.ObservableCollection<Account>)listview.ItemsSource).Remove(listview.SelectedItem as Account);
        }));
    }

    private async void BTN_SAVE_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // With nothing selected the button does nothing and no dialog is shown.
        var selectedAccount = listview.SelectedItem as Account;

        if (selectedAccount != null)
        {
            AccountService.Update(selectedAccount);
            UpdateAccountList();

            await WinUI3Helper.DisplayDialogAsync(XamlRoot, "PasswordHello_SAVESUCCESS".Translate());
        }
    }

    private void BTN_LOCK_Tapped(object sender, TappedRoutedEventArgs e)
    {
        Frame.Navigate(typeof(PinPage));
    }

    private async void BTN_SETTINGS_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // The handlers are written into the shared dictionary each time settings opens, replacing
        // the previous entries under the same keys. Each one returns null.
        var logger = IOC.Container.GetInstance<ICustomEvent>();
        ConstantValues.NativeHandlers["ExportJSON"] = async (SetttingsGroupEventArgs c) =>
        {
            // Export goes ahead only after CreatePassportKeyAsync returns true; otherwise the user
            // sees an invalid-credentials message.
            if (await PasswordHello.Services.MicrosoftPassportHelper.CreatePassportKeyAsync() is false)
            {
                await WinUI3Helper.DisplayDialogAsync(XamlRoot, "PasswordHello_InvalidCredentials".Translate());
                return null;
            }

            logger.TrackTrace("EXPORT_JSON_Tapped_Start");

            var accounts = AccountService.GetAccounts().ToList();
            // An empty account list stops the export before any file picker appears.
            if (accounts is null || accounts.Any() is not true)
            {
                logger.TrackTrace("EXPORT_JSON_Tapped_No_Any_Account");
                return null;
            }

            // Passwords are turned back into plain text in the exported copies, so the JSON file
            // holds readable passwords.
            foreach (var account in accounts)
            {
                // be plain text before export
                account.Password = PasswordHello.PasswordService.GetPassword(account.Password);
            }

            string content = accounts.ToJSONString(true, true);

            // Using Windows.Storage.Pickers;
            FileSavePicker savePicker = new()
            {
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary
            };
            GlobalApp.Initialize(savePicker);

            // Dropdown of file types the user can save the file as
            savePicker.FileTypeChoices.Add("Json File", new List<string>() { ".json" });
            // Default file name if the user does not type one in or select a file to replace
            savePicker.SuggestedFileName = "PasswordHello-" + DateTime.Now.ToString("yyyyMMdd");

            // The picker returns null when the user cancels, which leads to the cancelled trace.
            if (await savePicker.PickSaveFileAsync() is StorageFile file)
            {
                // Prevent updates to the remote version of the file until
                // we finish making changes and call CompleteUpdatesAsync.
                CachedFileManager.DeferUpdates(file);
                // write to file
                await FileIO.WriteTextAsync(file, content);
                // Let Windows know that we're finished changing the file so
                // the other app can update the remote version of the file.
                // Completing updates may require Windows to ask for user input.
                FileUpdateStatus status = await CachedFileManager.CompleteUpdatesAsync(file);
                // Any status other than Complete is only traced; the user sees no message.
                if (status == FileUpdateStatus.Complete)
                {
                    logger.TrackTrace("EXPORT_JSON_Tapped_Success");
                    await WinUI3Helper.DisplayDialogAsync(XamlRoot, "PasswordHello_EXPORT_SUCCESS".Translate());
                }
                else
                {
                    logger.TrackTrace("EXPORT_JSON_Tapped_Failed");
                }
            }
            else
            {
                logger.TrackTrace("EXPORT_JSON_Tapped_Cancelled");
            }

            return null;
        };

        // Import needs the same passport check as export before it opens a file picker.
        ConstantValues.NativeHandlers["ImportJSON"] = async (SetttingsGroupEventArgs c) =>
        {
            logger.TrackTrace("IMPORT_JSON_Tapped");

            if (await PasswordHello.Services.MicrosoftPassportHelper.CreatePassportKeyAsync() is false)
            {
                await WinUI3Helper.DisplayDialogAsync(XamlRoot, "PasswordHello_InvalidCredentials".Translate());
                return null;
            }

            logger.TrackTrace("EXPORT_JSON_Tapped_Start");
            FileOpenPicker fileOpenPicker = new()
            {
                ViewMode = PickerViewMode.Thumbnail,
                SuggestedStartLocation = PickerLocationId.VideosLibrary
            };
            fileOpenPicker.FileTypeFilter.Add(".json");
            GlobalApp.Initialize(fileOpenPicker);

            if (await fileOpenPicker.PickSingleFileAsync() is StorageFile file)
            {
                var str = await FileIO.ReadTextAsync(file);
                // Each account in the file is added as a new entry; nothing here compares it with
                // accounts already stored.
                var accounts = str.FromJSONObject<List<Account>>();
                if (accounts.Any())
                {
                    foreach (var account in accounts)
                    {
                        // set password to save it to local
                        account.Password = PasswordHello.PasswordService.GetEncryptString(account.Password);
                        // save
                        AccountService.Add(account);
                    }

                    UpdateAccountList();
                }
            }

            return null;
        };

        // Every stored account is removed one by one. The list is reloaded even when there was
        // nothing to delete.
        ConstantValues.NativeHandlers["RemoveAllPassword"] = async (c) =>
        {
            var deleteAll = AccountService.GetAccounts();
            if (deleteAll.IsNotEmptyItems())
            {
                foreach (var item in deleteAll)
                {
                    AccountService.Remove(item);
                }
            }

            UpdateAccountList();

            return null;
        };

        // The settings layout is loaded by file name, and the controller shows it inside a dialog
        // next to the logo.
        var settingsUIHelper = await SettingsUIHelper.GetByNameAsync("ph2settings.json");
        SettingsUINavigationController handler = new(settingsUIHelper)
        {
            Version = 2
        };
        // When the controller reports a control that can take focus, it gets keyboard focus
        // programmatically, so keyboard users land inside the dialog.
        handler.GotFocusableControl += (object a, EventArgs b) =>
        {
            if (a is Control c)
            {
                _ = c.Focus(FocusState.Programmatic);
            }
        };
        
        await WinUI3Helper.DisplayDialogAsync(XamlRoot, new LogoControl(), handler);
    }
    #endregion

    #region AUTOSUGGEST BOX
    /// <summary>
    /// The property always returns Desktop, so the device checks below depend only on that value.
    /// </summary>
    public DeviceFamily CurrentDeviceFamily
    {
        get
        {
            return DeviceFamily.Desktop;
        }
    }

    private void menuBtn_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        // MousePresent is a count, and nonzero means a mouse is attached, so hovering opens the
        // pane only for mouse users.
        var fetcher = new MouseCapabilities();
        if (CurrentDeviceFamily == DeviceFamily.Desktop && fetcher.MousePresent != 0)
        {
            Splitter.IsPaneOpen = true;
        }
    }

    private void AutoSuggestBox_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
    {
        if (args.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
        {
            // The match is a case-insensitive substring test on Name over the list that is
            // currently loaded, not a fresh query of AccountService.
            var matches = ((System.Collections.ObjectModel.ObservableCollection<Account>)listview.ItemsSource).Where(c => c.Name.ToUpperInvariant().Contains(TheAutoSuggestBox.Text?.ToUpperInvariant()));
            if (matches.Any())
            {
                sender.DisplayMemberPath = nameof(Account.Name);
                sender.ItemsSource = matches;
            }
            else
            {
                // With no matches, the suggestion list is cleared.
                sender.DisplayMemberPath = string.Empty;
                sender.ItemsSource = null;
            }
        }
    }

    private void AutoSuggestBox_SuggestionChosen(AutoSuggestBox sender, AutoSuggestBoxSuggestionChosenEventArgs args)
    {
        sender.Text = args.SelectedItem.ToString();
    }

    private void AutoSuggestBox_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
    {
        // Only a chosen suggestion selects an account. Submitting free text without choosing one
        // changes nothing.
        if (args.ChosenSuggestion != null)
        {
            listview.SelectedItem = args.ChosenSuggestion;
            TheAutoSuggestBox.Visibility = Visibility.Collapsed;
        }
    }

    private async void URL_JUMPTO_Tapped(object sender, TappedRoutedEventArgs e)
    {
        var selectedAccount = listview.SelectedItem as Account;

        if (selectedAccount != null && selectedAccount.Url is string urlStr)
        {
            Uri uri = null;
            try
            {
                uri = new Uri(urlStr);
            }
            catch (UriFormatException)
            {
                try
                {
                    uri = new Uri("http://" + urlStr);
                }
                catch (UriFormatException)
                {
                }
            }

            if (uri != null)
            {
                _ = await Windows.System.Launcher.LaunchUriAsync(uri);
            }
        }
    }

    private void COPYPASSWORDBUTTON_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // The text box contents are copied as shown. The icon of the button just used turns
        // accent-coloured and the other turns white, so the user can tell which value was copied
        // last.
        DataPackage dataPackage = new();
        dataPackage.SetText(TB_PASSWORD.Text);
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);

        COPYPASSWORDBUTTON_FontIcon.Foreground = _sysBrush;
        COPYUSERNAMEBUTTON_FontIcon.Foreground = new SolidColorBrush(Colors.White);
    }

    private void COPYUSERNAMEBUTTON_Tapped(object sender, TappedRoutedEventArgs e)
    {
        DataPackage dataPackage = new();
        dataPackage.SetText(TB_USERNAME.Text);
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);

        COPYPASSWORDBUTTON_FontIcon.Foreground = new SolidColorBrush(Colors.White);
        COPYUSERNAMEBUTTON_FontIcon.Foreground = _sysBrush;
    }

    private void Search_BTN_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // Each tap toggles the search box between visible and collapsed.
        TheAutoSuggestBox.Visibility = TheAutoSuggestBox.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

        if (CurrentDeviceFamily == DeviceFamily.Mobile)
        {
            Splitter.IsPaneOpen = false;
        }
    }

    public enum DeviceFamily
    {
        Unknow,
        Xbox,
        Desktop,
        Mobile,
    }
    #endregion
}
