/*
 * A status bar control that shows or hides its labels and buttons according to which app variant
 * the global settings flag, and manages the folder where output is saved. On load it loads the
 * view model, starts its listening and resolves the saved folder, and on unload it stops
 * listening. The saved folder is stored in the future access list under the key "UseSaveLocation",
 * which the lookup, the picker and the removal all share. The folder lookup runs on a background
 * task, and every UI change it makes is passed back to the UI thread.
 */
using Microsoft.UI.Xaml.Navigation;
using System;
using Microsoft.UI.Text;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Windows.ApplicationModel.Resources;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.ApplicationModel.Contacts;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class DLStatusBarControl : UserControl
    {
        /// <summary>
        /// Resolved from the container when the field is initialized, so it exists before the
        /// constructor body and the Loaded handler use it.
        /// </summary>
        DLStatusBarControlViewModel VM = IOC.Container.GetInstance<DLStatusBarControlViewModel>();


        public DLStatusBarControl()
        {
            // TTS and FasterSpeech variants open the TTS root folder, and other variants open the
            // save location only when that setting is on. A path that is null, empty or not on
            // disk does nothing.
            RevealExplorerCommand = new SimpleCommand(async c =>
            {
                if (AppGlobalSettings.IsTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
                {
                    var ttsFolder = FileSystemService.TTSRootFolder;
                    if (ttsFolder != null && ttsFolder.IsNotEmpty() && Directory.Exists(ttsFolder))
                    {
                        await GlobalApp.OpenFileAsync(ttsFolder);
                    }
                }
                else if (AppGlobalSettings.UseSaveLocation)
                {
                    var saveFolder = AppGlobalSettings.SaveLocationPath;
                    if (saveFolder != null && saveFolder.IsNotEmpty() && Directory.Exists(saveFolder))
                    {
                        await GlobalApp.OpenFileAsync(saveFolder);
                    }
                }
            });
            ChangeSaveFolderCommand = new SimpleCommand(async _ =>
            {
                await PickFolderAsync();
            });

            // Named elements such as floatBtn are not set until InitializeComponent has run, so
            // all of the visibility changes below must come after it.
            InitializeComponent();
            if (!AppGlobalSettings.UseFloatWindow)
            {
                floatBtn.Visibility = Visibility.Collapsed;
            }

            if (AppGlobalSettings.IsYtDlpApp || AppGlobalSettings.IsYtDlpMusicApp)
            {
                uploadLabel.Visibility = Visibility.Collapsed;
                statusBtn.Visibility = Visibility.Collapsed;
            }

            // Every variant in this list hides the download, upload and status parts. FasterSpeech
            // is the only one that also shows the speaker label.
            if (AppGlobalSettings.IsHeicStudioApp || AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp || AppGlobalSettings.IsStableDiffusionApp || AppGlobalSettings.IsImageConversionStudioApp || AppGlobalSettings.IsBatchPhotoColorizerApp || AppGlobalSettings.IsBatchPhotoFaceChangerApp || AppGlobalSettings.IsChatGPTApp || AppGlobalSettings.IsSoftDeckApp || AppGlobalSettings.IsConvertCaseApp || AppGlobalSettings.IsSubtitleDownloaderApp || AppGlobalSettings.IsPodcastDLApp || AppGlobalSettings.IsHevcStudioApp
                )
            {
                downloadLabel.Visibility = Visibility.Collapsed;
                uploadLabel.Visibility = Visibility.Collapsed;
                statusBtn.Visibility = Visibility.Collapsed;

                if (AppGlobalSettings.IsFasterSpeechStudioApp)
                {
                    speakerLabel.Visibility = Visibility.Visible;
                }
            }

            this.Loaded += BSPage_Loaded;
            this.Unloaded += DLStatusBarControl_Unloaded;
        }

        private void DLStatusBarControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with StartListen in the Loaded handler.
            VM.StopListen();
        }

        SimpleCommand RevealExplorerCommand;
        SimpleCommand ChangeSaveFolderCommand;

        private async void BSPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The MediaInfoProbe variant skips loading, listening and the save location entirely,
            // although Unloaded still calls StopListen.
            if (AppGlobalSettings.IsMediaInfoProbeApp)
                return;

            // LoadAsync is awaited before StartListen, so listening only starts once loading has
            // finished.
            await VM.LoadAsync();
            VM.StartListen();
            UpdateSaveLocation(AppGlobalSettings.UseSaveLocation);
        }

        void UpdateSaveLocation(bool value)
        {
            // Runs on the thread pool and is not awaited, which is why the UI work inside goes
            // through IOC.RunAtUI.
            _ = Task.Run(async () =>
            {

                try
                {
                    if (value)
                    {
                        // A stored folder also updates the global path and the download manager's
                        // current directory on the UI thread.
                        var folderPath = await GlobalApp.GetFutureAccessListFolderAsync("UseSaveLocation");
                        if (folderPath.IsNotEmpty())
                        {
                            IOC.RunAtUI(() =>
                            {
                                AppGlobalSettings.SaveLocationPath = folderPath;
                                SaveLocationText.Text = folderPath;
                                VM.DownloadManager.UpdateCurrentDirectory(folderPath);

                            });
                        }
                        else
                        {
                            // TTS variants get the prompt only once, because the flag is set
                            // before the dialog is shown.
                            if(AppGlobalSettings.IsTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
                            {
                                if (AppGlobalSettings.TTSAskedChangedFolder)
                                    return;
                                else
                                    AppGlobalSettings.TTSAskedChangedFolder = true;
                            }
                            // These variants return without a prompt, leaving no folder set.
                            if(AppGlobalSettings.IsFRPCUIApp || AppGlobalSettings.IsChatPDFApp || AppGlobalSettings.IsVectorsAPIApp)
                            {
                                return;
                            }
                            IOC.RunAtUI(async () =>
                            {
                                // HeicStudio, AacStudio and ImageConversion use the HeicStudio
                                // strings. The dialog button starts the picker without awaiting
                                // it.
                                await WinUI3Helper.DisplayDialogAsync(this.XamlRoot,
                           
                                AppGlobalSettings.IsHeicStudioApp || AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsImageConversionStudioApp ? "HeicStudio_YouCanChangeDownloadTargetFolderAnytimeInSettings".Translate() : "WM_YouCanChangeDownloadTargetFolderAnytimeInSettings".Translate(),
                                AppGlobalSettings.IsHeicStudioApp || AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsImageConversionStudioApp ? "HeicStudio_DoYouWantToSetupDownloadTargetFolder".Translate() : "WM_DoYouWantToSetupDownloadTargetFolder".Translate(),
                                new WinUI3Helper.DialogButtonAction("CM_PickRecordingFolder".Translate(), () => _ = PickFolderAsync()));
                            });

                        }

                    }
                    else
                    {
                        // When the setting is off, any stored folder is cleared.
                        await RemoveSaveLocationAsync();
                    }
                }
                catch (FileNotFoundException)
                {
                    // A FileNotFoundException from the lookup is handled the same way as the
                    // setting being off, and the stored entry is dropped.
                    await RemoveSaveLocationAsync();
                }
            });
        }


        async Task RemoveSaveLocationAsync()
        {
            // Only acts when an entry is stored. It then clears the text and turns the setting off
            // through the control's DispatcherQueue.
            if ((await GlobalApp.GetFutureAccessListFolderAsync("UseSaveLocation")).IsNotEmpty())
            {
                GlobalApp.RemoveFutureAccessList("UseSaveLocation");
                this.DispatcherQueue.TryEnqueue(() =>
                {
                    SaveLocationText.Text = string.Empty;

                    // Writes the setting only when it is not already false.
                    if (AppGlobalSettings.UseSaveLocation != false)
                    {
                        AppGlobalSettings.UseSaveLocation = false;
                    }
                });
            }
        }


        async Task PickFolderAsync()
        {

            var folderPicker = new FolderPicker();
            folderPicker.SuggestedStartLocation = PickerLocationId.Downloads;
            folderPicker.FileTypeFilter.Add("*");
            folderPicker.CommitButtonText = "UseAsDownloadLocation".Translate();


            GlobalApp.Initialize(folderPicker);
            var folder = await folderPicker.PickSingleFolderAsync();
            if (folder != null)
            {
                GlobalApp.AddUpdateFutureAccessList("UseSaveLocation", folder);
                // Re-reads the save location with the current setting. If UseSaveLocation is
                // false, this path ends in RemoveSaveLocationAsync, which removes the entry just
                // added.
                UpdateSaveLocation(AppGlobalSettings.UseSaveLocation);
            }
            else
            {
                var folderPath = await GlobalApp.GetFutureAccessListFolderAsync("UseSaveLocation");
                // Cancelling while no folder is stored opens the picker again, and this repeats
                // until a folder is chosen. TTS and FasterSpeech variants are the exception and
                // may cancel freely.
                if (folderPath.IsEmpty() && AppGlobalSettings.IsTTSApp == false && AppGlobalSettings.IsFasterSpeechStudioApp == false)
                {
                    await PickFolderAsync();
                }
            }

        }
    }
}
