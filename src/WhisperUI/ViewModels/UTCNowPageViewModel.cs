/*
 * Drives a UTC clock page: it keeps a list of named time formats, fills each with the current UTC
 * time once a second, and shows a main time and date string. LoadAsync must run first: it builds
 * the format list, reads the saved 24-hour and pin settings, fills every value, applies the pin
 * state to the window and starts a one-second DispatcherTimer. Each tick recomputes all values and
 * raises ClockUpdated. Commands switch between 12 and 24-hour display, copy one or all values to
 * the clipboard, and pin the window on top. The 24-hour and pin settings are written to
 * AppGlobalSettings whenever those properties are set.
 */
using System;
using System.Globalization;
using dalnefen.Toolkit14;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WhisperUI.Models;
using Azure;
using Microsoft.Extensions.Logging;
using WhisperUI;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using System.Runtime.InteropServices;
using WinRT.Interop;
using WinUIEx;

namespace WhisperUI
{

    [Singleton]
    public class UTCNowPageViewModel : ViewModelBase
    {
        private readonly INavigation navigation;
        private readonly ICustomEvent customEvent;
        private readonly IWindowAccessor windowAccessor;

        /// <summary>
        /// Raised after each timer tick with the UTC time read at the start of that tick. This can
        /// be a few ticks earlier than the CurrentTime value, because the update path reads the
        /// clock again.
        /// </summary>
        public event Action<DateTime> ClockUpdated;

        /// <summary>
        /// A null value means the clock is not running; StartTimer and StopTimer use it as their
        /// only running flag.
        /// </summary>
        private DispatcherTimer _updateTimer;
        private DateTime _currentTime;
        /// <summary>
        /// Placeholder shown until the first UpdateTimeDisplay, which LoadAsync triggers before the
        /// timer starts.
        /// </summary>
        private string _displayTime = "00:00:00";
        private string _displayDate = "";
        private bool _is24HourFormat = true;
        private ObservableCollection<TimeFormatItem> _timeFormats = new();
        private string _statusText = "UTC clock ready";
        private bool _isPinnedToTop = false;

        /// <summary>
        /// These are public fields rather than properties, and stay null until InitCommands runs
        /// from the constructor.
        /// </summary>
        public SimpleCommand ToggleFormatCommand;
        public XamlCommand<TimeFormatItem> CopyFormatCommand;
        public SimpleCommand CopyAllFormatsCommand;
        public SimpleCommand TogglePinToTopCommand;

        public UTCNowPageViewModel(
            INavigation navigation, 
            ICustomEvent customEvent,
            IWindowAccessor windowAccessor)
        {
            this.navigation = navigation;
            this.customEvent = customEvent;
            this.windowAccessor = windowAccessor;
            UseLocalDispather = true;
            InitCommands();
        }

        #region Properties

        /// <summary>
        /// Current UTC time
        /// </summary>
        public DateTime CurrentTime
        {
            get => _currentTime;
            set => Set(nameof(CurrentTime), ref _currentTime, value);
        }

        /// <summary>
        /// Formatted display time based on format preference
        /// </summary>
        public string DisplayTime
        {
            get => _displayTime;
            set => Set(nameof(DisplayTime), ref _displayTime, value);
        }

        /// <summary>
        /// Formatted display date
        /// </summary>
        public string DisplayDate
        {
            get => _displayDate;
            set => Set(nameof(DisplayDate), ref _displayDate, value);
        }

        /// <summary>
        /// Whether to use 24-hour format
        /// </summary>
        public bool Is24HourFormat
        {
            get => _is24HourFormat;
            set
            {
                // The display refresh and save run on every set, even when the value is unchanged,
                // because the result of Set is not checked. UpdateTimeDisplay reads the clock
                // itself, so the new format appears at once rather than on the next tick.
                Set(nameof(Is24HourFormat), ref _is24HourFormat, value);
                UpdateTimeDisplay();
                SavePreferences();
            }
        }

        /// <summary>
        /// Collection of all time format options
        /// </summary>
        public ObservableCollection<TimeFormatItem> TimeFormats
        {
            get => _timeFormats;
            set => Set(nameof(TimeFormats), ref _timeFormats, value);
        }

        /// <summary>
        /// Application status text
        /// </summary>
        public string StatusText
        {
            get => _statusText;
            set => Set(nameof(StatusText), ref _statusText, value);
        }

        /// <summary>
        /// Whether window is pinned to top
        /// </summary>
        public bool IsPinnedToTop
        {
            get => _isPinnedToTop;
            set
            {
                // This only stores and saves the flag. The window itself is changed by
                // ExecuteTogglePinToTop and LoadAsync.
                Set(nameof(IsPinnedToTop), ref _isPinnedToTop, value);
                SavePreferences();
            }
        }

        #endregion

        #region Commands

        private void InitCommands()
        {
            ToggleFormatCommand = new SimpleCommand(_ => ExecuteToggleFormat());
            CopyFormatCommand = new XamlCommand<TimeFormatItem>(ExecuteCopyFormat);
            CopyAllFormatsCommand = new SimpleCommand(_ => ExecuteCopyAllFormats());
            TogglePinToTopCommand = new SimpleCommand(_ => ExecuteTogglePinToTop());
        }

        #endregion

        #region Time Formatting

        /// <summary>
        /// Initialize all available time formats
        /// </summary>
        private void InitializeFormats()
        {
            // Clearing first keeps a repeated LoadAsync from adding every entry twice.
            TimeFormats.Clear();

            // Standard UTC formats
            TimeFormats.Add(new TimeFormatItem { FormatName = "UTC", Description = "Coordinated Universal Time with Z suffix", IsPrimary = true });
            // Each FormatName must match a case in GetFormattedTime exactly, or the item falls
            // through to the default DateTime.ToString. Only UTC, ISO-8601 and Unix Epoch are
            // marked primary.
            TimeFormats.Add(new TimeFormatItem { FormatName = "ISO-8601", Description = "International standard date/time format", IsPrimary = true });
            
            // RFC formats
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 2822", Description = "Internet Message Format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 850", Description = "USENET Standard Format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 1036", Description = "Standard for USENET Messages", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 1123", Description = "Internet Host Requirements", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 822", Description = "ARPA Internet Text Messages", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RFC 3339", Description = "Date and Time on the Internet", IsPrimary = false });
            
            // Specialized formats
            TimeFormats.Add(new TimeFormatItem { FormatName = "ATOM", Description = "Atom Syndication Format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "COOKIE", Description = "HTTP Cookie Format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "RSS", Description = "RSS Feed Format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "W3C", Description = "W3C Date and Time Format", IsPrimary = false });
            
            // Legacy formats  
            TimeFormats.Add(new TimeFormatItem { FormatName = "Unix Epoch", Description = "Seconds since January 1, 1970", IsPrimary = true });
            // The name puts day before month, and the matching pattern in GetFormattedTime does
            // the same.
            TimeFormats.Add(new TimeFormatItem { FormatName = "YYYY-DD-MM HH:MM:SS", Description = "Year-Day-Month format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "YYYY-DD-MM HH:MM:SS am/pm", Description = "Year-Day-Month with AM/PM", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "DD-MM-YYYY HH:MM:SS", Description = "Day-Month-Year format", IsPrimary = false });
            TimeFormats.Add(new TimeFormatItem { FormatName = "MM-DD-YYYY HH:MM:SS", Description = "US date format", IsPrimary = false });
        }

        /// <summary>
        /// Format UTC time according to specified format
        /// </summary>
        private string GetFormattedTime(DateTime utcTime, string formatName)
        {
            try
            {
                // At 13:05:09, "UTC" ends in "T13:05:09Z", "ISO-8601" in "T13:05:09+0000" and "RFC
                // 3339" in "T13:05:09+00:00". Several cases produce identical text, such as RFC
                // 2822, RFC 1123 and RSS. The last four patterns and the default case pass no
                // culture, so their ':' separator, the tt designator and the default output come
                // from the current culture.
                return formatName switch
                {
                    // UTC Formats
                    "UTC" => utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "Z",
                    "ISO-8601" => utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "+0000",
                    
                    // RFC Formats
                    "RFC 2822" => utcTime.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " +0000",
                    "RFC 850" => utcTime.ToString("dddd, dd-MMM-yy HH:mm:ss", CultureInfo.InvariantCulture) + " UTC",
                    "RFC 1036" => utcTime.ToString("ddd, dd MMM yy HH:mm:ss", CultureInfo.InvariantCulture) + " +0000",
                    "RFC 1123" => utcTime.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " +0000",
                    "RFC 822" => utcTime.ToString("ddd, dd MMM yy HH:mm:ss", CultureInfo.InvariantCulture) + " +0000",
                    "RFC 3339" => utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "+00:00",
                    
                    // Special Formats
                    "ATOM" => utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "+00:00",
                    "COOKIE" => utcTime.ToString("dddd, dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " UTC",
                    "RSS" => utcTime.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " +0000",
                    "W3C" => utcTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "+00:00",
                    
                    // Legacy Formats
                    "Unix Epoch" => ((long)(utcTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(),
                    "YYYY-DD-MM HH:MM:SS" => utcTime.ToString("yyyy-dd-MM HH:mm:ss"),
                    "YYYY-DD-MM HH:MM:SS am/pm" => utcTime.ToString("yyyy-dd-MM hh:mm:ss tt"),
                    "DD-MM-YYYY HH:MM:SS" => utcTime.ToString("dd-MM-yyyy HH:mm:ss"),
                    "MM-DD-YYYY HH:MM:SS" => utcTime.ToString("MM-dd-yyyy HH:mm:ss"),
                    
                    _ => utcTime.ToString()
                };
            }
            catch (Exception ex)
            {
                // Any formatting exception is reported and replaced by the text "Error" for that
                // one item. The other items are not affected.
                ex.TrackError();
                return "Error";
            }
        }

        /// <summary>
        /// Get ordinal suffix for day number (st, nd, rd, th)
        /// </summary>
        private string GetOrdinalSuffix(int day)
        {
            // Zero or negative input gets no suffix. DateTime.Day is always 1 to 31, so this case
            // only arises if the method is called some other way.
            if (day <= 0) return string.Empty;
            
            int ones = day % 10;
            int tens = (day / 10) % 10;

            // The teens take "th" whatever their last digit. For example, 11 gives "th" although
            // its ones digit is 1, while 21 gives "st", 22 gives "nd" and 13 gives "th".
            if (tens == 1)
                return "th";
            
            return ones switch
            {
                1 => "st",
                2 => "nd",
                3 => "rd",
                _ => "th"
            };
        }

        /// <summary>
        /// Update displayed time and date
        /// </summary>
        private void UpdateTimeDisplay()
        {
            // The clock is read here as well as in UpdateAllFormats, so this method can be called
            // alone, as the Is24HourFormat setter does.
            DateTime utcNow = DateTime.UtcNow;
            CurrentTime = utcNow;
            
            // HH gives 00 to 23. hh gives 01 to 12 with the culture's AM/PM designator, so
            // 13:05:09 becomes "01:05:09 PM" under an English culture.
            DisplayTime = Is24HourFormat 
                ? utcNow.ToString("HH:mm:ss")
                : utcNow.ToString("hh:mm:ss tt");
            
            string ordinalSuffix = GetOrdinalSuffix(utcNow.Day);
            // For day 21 this starts "21st Tuesday" and then adds the month name and year. The
            // weekday is the enum name, so it is always English, but the month name follows the
            // current culture.
            DisplayDate = $"{utcNow.Day}{ordinalSuffix} {utcNow.DayOfWeek} {utcNow:MMMM yyyy}";
        }

        /// <summary>
        /// Update all time format items
        /// </summary>
        private void UpdateAllFormats()
        {
            // The clock is read once so that every format item shows the same instant.
            // UpdateTimeDisplay then reads the clock again and overwrites CurrentTime with its own
            // reading.
            DateTime utcNow = DateTime.UtcNow;
            CurrentTime = utcNow;
            UpdateTimeDisplay();

            foreach (var format in TimeFormats)
            {
                format.FormatValue = GetFormattedTime(utcNow, format.FormatName);
            }
        }

        #endregion

        #region Timer Events

        /// <summary>
        /// DispatcherTimer raises Tick on the thread that created it. StartTimer therefore has to
        /// be called on the UI thread for these property updates to reach the view safely.
        /// </summary>
        private void UpdateTimer_Tick(object sender, object e)
        {
            var utcNow = DateTime.UtcNow;
            UpdateAllFormats();
            ClockUpdated?.Invoke(utcNow);
        }

        #endregion

        #region Command Executions

        private void ExecuteToggleFormat()
        {
            // The setter has already refreshed the display and saved the preference, so only the
            // status message is left to set here.
            Is24HourFormat = !Is24HourFormat;
            StatusText = Is24HourFormat ? "Switched to 24-hour format" : "Switched to 12-hour format";
        }

        private void ExecuteCopyFormat(TimeFormatItem format)
        {
            using (var operation = customEvent.StartOp("UTCNowPageViewModel_ExecuteCopyFormat"))
            {
                try
                {
                    // A null parameter returns early. The using block still disposes the
                    // operation, so the operation ends without any update being recorded.
                    if (format == null) return;

                    var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
                    // This copies the value from the last refresh, not a freshly formatted time.
                    dataPackage.SetText(format.FormatValue);
                    Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
                    
                    StatusText = $"Copied {format.FormatName}: {format.FormatValue}";
                    operation.AddUpdate("format_copied", format.FormatName);
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                    operation.AddUpdate("error", ex.Message);
                    StatusText = $"Failed to copy: {ex.Message}";
                }
            }
        }

        /// <summary>
        /// Copies a plain-text report to the clipboard: a heading, a "Generated" line, a blank
        /// line, then one line per format item.
        /// </summary>
        private void ExecuteCopyAllFormats()
        {
            using (var operation = customEvent.StartOp("UTCNowPageViewModel_ExecuteCopyAllFormats"))
            {
                try
                {
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine("UTC Time Formats");
                    // This line reads the clock afresh, while the values below come from the last
                    // tick. They can therefore differ by up to about a second.
                    sb.AppendLine($"Generated: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} UTC");
                    sb.AppendLine();

                    foreach (var format in TimeFormats)
                    {
                        // Names are left-aligned and padded to 25 characters. The longest name,
                        // "YYYY-DD-MM HH:MM:SS am/pm", is exactly 25 characters, so every value
                        // starts in the same column.
                        sb.AppendLine($"{format.FormatName,-25} {format.FormatValue}");
                    }

                    var dataPackage = new Windows.ApplicationModel.DataTransfer.DataPackage();
                    dataPackage.SetText(sb.ToString());
                    Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
                    
                    StatusText = $"Copied all {TimeFormats.Count} time formats to clipboard";
                    operation.AddUpdate("formats_copied", TimeFormats.Count.ToString());
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                    operation.AddUpdate("error", ex.Message);
                    StatusText = $"Failed to copy all formats: {ex.Message}";
                }
            }
        }

        private void ExecuteTogglePinToTop()
        {
            using (var operation = customEvent.StartOp("UTCNowPageViewModel_ExecuteTogglePinToTop"))
            {
                try
                {
                    // The setter saves the new flag before the window is touched. If the window
                    // change then throws, the saved setting and the window state disagree until
                    // the next toggle or load.
                    IsPinnedToTop = !IsPinnedToTop;
                    
                    // Update window always on top using WinUIEx
                    if (GlobalApp.Window is Window window)
                    {
                        // When GlobalApp.Window is not a Window, only the flag and the saved
                        // setting change. The status message still reports success.
                        var windowEx = WindowManager.Get(window);
                        windowEx.IsAlwaysOnTop = IsPinnedToTop;
                    }

                    StatusText = IsPinnedToTop ? "Window pinned to top" : "Window unpinned";
                    operation.AddUpdate("pinned", IsPinnedToTop.ToString());
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                    operation.AddUpdate("error", ex.Message);
                    StatusText = $"Failed to toggle pin: {ex.Message}";
                }
            }
        }

        #endregion

        #region Settings

        private void SavePreferences()
        {
            try
            {
                // Both settings are written together every time, so changing either one also
                // re-saves the other.
                AppGlobalSettings.UTCNowIs24HourFormat = Is24HourFormat;
                AppGlobalSettings.UTCNowIsPinnedToTop = IsPinnedToTop;
            }
            catch (Exception ex)
            {
                ex.TrackError();
            }
        }

        private void LoadPreferences()
        {
            try
            {
                // The fields are assigned directly instead of through the property setters. This
                // way, loading does not immediately save the values back or refresh the display.
                _is24HourFormat = AppGlobalSettings.UTCNowIs24HourFormat;
                _isPinnedToTop = AppGlobalSettings.UTCNowIsPinnedToTop;
                Set(nameof(Is24HourFormat), ref _is24HourFormat, _is24HourFormat);
                Set(nameof(IsPinnedToTop), ref _isPinnedToTop, _isPinnedToTop);
            }
            catch
            {
                // Use defaults if loading fails
                _is24HourFormat = true;
                // These fallback values match the field initializers.
                _isPinnedToTop = false;
                Set(nameof(Is24HourFormat), ref _is24HourFormat, _is24HourFormat);
                Set(nameof(IsPinnedToTop), ref _isPinnedToTop, _isPinnedToTop);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start the clock timer
        /// </summary>
        public void StartTimer()
        {
            // Calling this again while the timer runs does nothing, which stops a second timer and
            // duplicate Tick handlers from piling up.
            if (_updateTimer != null)
            {
                return; // Already started
            }
            _updateTimer = new DispatcherTimer();
            // The first Tick comes only after one interval, which is why LoadAsync fills all
            // values before calling this.
            _updateTimer.Interval = TimeSpan.FromSeconds(1);
            _updateTimer.Tick += UpdateTimer_Tick;
            _updateTimer.Start();
            StatusText = "UTC clock running";
        }

        /// <summary>
        /// Stop the clock timer
        /// </summary>
        public void StopTimer()
        {
            if (_updateTimer != null)
            {
                _updateTimer.Stop();
                // The handler is detached and the reference cleared so that a later StartTimer
                // creates a fresh timer. The status is set to stopped even when no timer was
                // running.
                _updateTimer.Tick -= UpdateTimer_Tick;
                _updateTimer = null;
            }
            StatusText = "UTC clock stopped";
        }

        #endregion

        #region ViewModelBase Implementation

        /// <summary>
        /// The steps must run in this order: the list must exist before values are filled, and the
        /// preferences must be loaded before the display and window use them. Nothing here awaits
        /// real work, so the whole method runs synchronously.
        /// </summary>
        public override async Task LoadAsync()
        {
            using (var operation = customEvent.StartOp("UTCNowPageViewModel_LoadAsync"))
            using (var _ = MakeBusy())
            {
                try
                {
                    StatusText = "Initializing UTC Now...";

                    // Initialize time formats
                    InitializeFormats();
                    operation.AddUpdate("formats_initialized", TimeFormats.Count.ToString());

                    // Load user preferences
                    LoadPreferences();

                    // Set initial time display
                    UpdateAllFormats();

                    // Apply TopMost setting to window using WinUIEx
                    if (GlobalApp.Window is Window window)
                    {
                        var windowEx = WindowManager.Get(window);
                        windowEx.IsAlwaysOnTop = IsPinnedToTop;
                    }

                    // Start the clock timer
                    StartTimer();

                    // This is reached only if every earlier step succeeded. If any step throws,
                    // the catch shows the error and leaves the later steps undone, so the timer
                    // may not be running.
                    StatusText = $"UTC clock running - {TimeFormats.Count} formats available";
                    operation.AddUpdate("success", "true");
                    await Task.CompletedTask;
                }
                catch (Exception ex)
                {
                    ex.TrackError();
                    operation.AddUpdate("error", ex.Message);
                    StatusText = $"Error initializing: {ex.Message}";
                }
            }
        }

        #endregion
    }
}
