/*
 * Collects files and folders dropped onto the page as HeicFileItem entries in the view model's
 * SelectedItem list. The constructor takes the view model from the IOC container, picks the drop
 * hint text for the current app flavour and enables dropping on the root grid. Every item added by
 * one drop shares a single CancellationTokenSource, which is also stored on the view model.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Storage;
using WhisperUI.Apps.WhisperUI;

namespace WhisperUI
{
    public sealed partial class HeicConversionPage : Page
    {
        // HeicConversion 页面视图模型
        public HeicConversionPageViewModel VM = IOC.Container.GetInstance<HeicConversionPageViewModel>();

        public HeicConversionPage()
        {
            this.InitializeComponent();
            // A callback rather than a stored value, so the view model reads XamlRoot when it
            // needs it; XamlRoot is null until the page is in the visual tree.
            VM.GetXamlRootCallback = () => this.XamlRoot;
            this.Loaded += HomePage_Loaded;

            // The flag checks run in order and each may overwrite the text, so if several flags
            // are set the last matching block wins, with the HEVC text taking priority; the macOS
            // check swaps in the click-or-drop wording.
            if (AppGlobalSettings.IsAacStudioApp)
            {
                this.dragdroptext.Text = "AacStudio_DragDropPhotoFolderHereToOpen".Translate();

                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    this.dragdroptext.Text = "AacStudio_ClickDragDropPhotoFolderHereToOpen".Translate();
                }
            }

            if (AppGlobalSettings.IsImageConversionStudioApp)
            {
                this.dragdroptext.Text = "AacStudio_DragDropPhotoFolderHereToOpen".Translate();

                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    this.dragdroptext.Text = "AacStudio_ClickDragDropPhotoFolderHereToOpen".Translate();
                }
            }


            if (AppGlobalSettings.IsHevcStudioApp)
            {
                this.dragdroptext.Text = "HevcStudio_DragDropVideosFolderHereToOpen".Translate();

                if (AppGlobalSettings.IsSkiaMacOSApp)
                {
                    this.dragdroptext.Text = "HevcStudio_ClickDragDropVideosFolderHereToOpen".Translate();
                }
            }

            this.rootGrid.AllowDrop = true;
            this.rootGrid.DragOver += Grid_DragOver;
            this.rootGrid.Drop += Grid_Drop;
        }

        private async void HomePage_Loaded(object sender, RoutedEventArgs e)
        {
            await VM.LoadAsync();
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            // Accepts every drag as a link without looking at its content; filtering happens in
            // Grid_Drop.
            e.AcceptedOperation = global::Windows.ApplicationModel.DataTransfer.DataPackageOperation.Link;
        }

        private async void Grid_Drop(object sender, DragEventArgs e)
        {
            if (e.DataView.Contains(global::Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
            {
                var items = await e.DataView.GetStorageItemsAsync();
                // Continues only if at least one dropped item is a file or a folder.
                if (items.Count() > 0 && items.Any(c => c.IsOfType(global::Windows.Storage.StorageItemTypes.File) || c.IsOfType(global::Windows.Storage.StorageItemTypes.Folder)))
                {
                    // One source for the whole batch, so cancelling it through the view model
                    // reaches every item from this drop.
                    var cs = new CancellationTokenSource();
                    VM.CancellationToken = cs;

                    foreach (var i in items)
                    {
                        // 如果为文件
                        if (i is StorageFile file)
                        {
                            VM.SelectedItem.Add(new HeicFileItem()
                            {
                                Path = file.Path,
                                CancellationToken = cs
                            });
                            continue;
                        }
                        // 如果为文件夹
                        if (i is StorageFolder folder)
                        {
                            // Takes only the folder's top-level files, not subfolders, and adds
                            // each one whatever its extension, recording the folder path on the
                            // item.
                            var files = await folder.GetFilesAsync();
                            if (files.IsNotEmptyItems())
                                foreach (var f in files)
                                {
                                    VM.SelectedItem.Add(new HeicFileItem()
                                    {
                                        Path = f.Path,
                                        Folder = folder.Path,
                                        CancellationToken = cs
                                    });
                                }
                        }
                    }

                    // Tells bindings to re-read CanDrop now that SelectedItem has changed.
                    VM.RaisePropertyChanged(nameof(VM.CanDrop));
                    cs = null;
                }
            }
        }
    }
}
