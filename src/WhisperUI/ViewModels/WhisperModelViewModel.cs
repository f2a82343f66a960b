/*
 * Represents one catalog model for display and decides whether its local file is present and valid
 * by hashing it. `ClickCommand` only raises `Clicked`, leaving the reaction to the page that owns
 * the item. `DownloadAsync` sets `_isDownloading`, which makes `UpdateAvailableAsync` skip its
 * check while a file is being written. After a successful download it clears the flag and rechecks
 * availability.
 */
using System.Net.Http;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Humanizer;
using Microsoft.UI.Xaml;

namespace WhisperUI
{
    public class WhisperModelViewModel : dalnefen.Toolkit14.ViewModelBase
    {
        private bool _isDownloading;

        public WhisperModelViewModel()
        {
            ClickCommand = new XamlCommand<string>(async c =>
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// 是否是自定义模型
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 是否使用 ShooterHash 来作为是否可用的
        /// <para>
        /// else MD5
        /// </para>
        /// </summary>
        public bool ShooterHash { get; set; }

        public WhisperModel Item { get; set; }

        /// <summary>
        /// Human-readable size in binary units; for example, 147,951,465 bytes divided by 1,048,576
        /// gives "141.1 MB".
        /// </summary>
        public string Size => Item.Size.Bytes().Humanize("##.##");

        /// <summary>
        /// Computed from the global setting and never raises a notification itself; the page raises
        /// `IsSelected` after a selection changes.
        /// </summary>
        public bool IsSelected => AppGlobalSettings.WhisperModelName == Item.Name;
        public bool IsAvailable { get; private set; } = false;

        public bool IsNotAvailable => !IsAvailable;

        public Visibility IsAvailableVisibility
        {
            get
            {
                if (IsAvailable == false)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string WhisperModelsFolder { get; set; }

        public async Task UpdateAvailableAsync()
        {
            IsBusy = true;
            try
            {
                // Skips hashing a file that is still being downloaded; the `finally` still resets
                // `IsBusy`.
                if (_isDownloading)
                {
                    return;
                }

                var folder = WhisperModelsFolder;
                var file = Path.Combine(folder, Item.Name);
                if (File.Exists(Path.Combine(folder, Item.Name)) == true)
                {
                    var result = await Task.Run(() =>
                    {
                        using (var input = File.OpenRead(file))
                        {
                            if (ShooterHash)
                            {
                                var o = input.GetShooterHashString();
                                return o.GetMD5();
                            }
                            else
                            {
                                return input.GetMD5String();
                            }
                        }
                    }).ConfigureAwait(false);

                    // The file counts as available when its hash matches the catalog `MD5`. When
                    // the catalog gives no `MD5`, any non-empty hash result is accepted.
                    IsAvailable =
                        (result == Item.MD5) ||
                        (Item.MD5.IsEmptyItems() && result.IsNotEmptyItems());
                }
                else
                {
                    IsAvailable = false;
                }

                RaisePropertyChanged(nameof(IsNotAvailable));
                RaisePropertyChanged(nameof(IsAvailable));
                RaisePropertyChanged(nameof(IsAvailableVisibility));
            }
            catch (Exception ex)
            {
                // On an error, `IsAvailable` keeps its previous value and the three notifications
                // are not raised.
                IOC.Container.GetInstance<ICustomEvent>().TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public float Percentage { get; private set; }

        public event EventHandler Clicked;

        public XamlCommand<string> ClickCommand;

        public async Task DownloadAsync(string host, string fullUrl = null)
        {
            // When no full URL is given, it is `host` + `Item.Name` concatenated with no separator
            // added.
            fullUrl = fullUrl.IfEmptyUse(host + Item.Name);
            _isDownloading = true;
            try
            {
                if (fullUrl.IsNotEmptyItems())
                {
                    // Progress arrives as a fraction and is scaled to a percentage, so 0.25
                    // becomes 25.
                    var progress = new Progress<float>((p) =>
                    {
                        Percentage = p * 100;
                        RaisePropertyChanged(nameof(Percentage));
                    });
                    _isDownloading = true;
                    // Writes to the same path that `UpdateAvailableAsync` hashes, so the recheck
                    // sees the new file.
                    await new HttpClient().DownloadFileAsync(fullUrl, Path.Combine(WhisperModelsFolder, Item.Name), progress);
                    // The flag is cleared before the recheck; otherwise `UpdateAvailableAsync`
                    // would return without hashing.
                    _isDownloading = false;
                    await UpdateAvailableAsync();
                }
            }
            catch (Exception ex)
            {
                IOC.Container.GetInstance<ICustomEvent>().TrackError(ex);
            }
            finally
            {
                // Also clears the flag after a failed download, so later availability checks run
                // again.
                _isDownloading = false;
            }
        }
    }
}
