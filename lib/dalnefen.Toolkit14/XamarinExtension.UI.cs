using System.Diagnostics;
using System.Globalization;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using MessageTarget = dalnefen.ScorpioPlayer.Core.MessageTarget;
using LogLevel = dalnefen.ScorpioPlayer.Core.LogLevel;

namespace dalnefen.Toolkit14;

/// <summary>Pages shown modally, the most recent on top; Peek gives null when there is none.</summary>
public class DismissableStack
{
    readonly Stack<object> _items = new();

    public void Push(object item) => _items.Push(item);

    /// <summary>
    /// Pop and Peek give null on an empty stack instead of throwing.
    /// </summary>
    public object Pop() => _items.Count == 0 ? null : _items.Pop();

    public object Peek() => _items.Count == 0 ? null : _items.Peek();
}

/// <summary>Small key/value preferences kept in the app settings.</summary>
public class PreferencesStore
{
    public T Get<T>(string key, T defaultValue) => WhisperUI.SettingService.Get(key, defaultValue);

    public void Set<T>(string key, T value) => WhisperUI.SettingService.Set(key, value);
}

public static partial class XamarinExtension
{
    /// <summary>Pages currently shown modally.</summary>
    public static DismissableStack IDismissables { get; } = new();

    /// <summary>Width of the app's left (tab) bar, set by the root page.</summary>
    public static Func<double> LeftBarWidth { get; set; }

    public static PreferencesStore Preferences { get; } = new();

    /// <summary>
    /// This gives null for an unregistered type instead of throwing, so every caller must handle
    /// null.
    /// </summary>
    static T Service<T>() where T : class
        => IoCContainer.Instancce.IsRegistered(typeof(T)) ? IoCContainer.Instancce.GetInstance<T>() : null;

    // ---- messages ----

    /// <summary>
    /// Logs a message (trace; Console / File when named in <paramref name="target"/>) and, when the target names
    /// anything besides Console, Debug and File, shows it to the user with its title.
    /// </summary>
    public static Task WriteMessage(string message, MessageTarget target = MessageTarget.Debug, LogLevel level = LogLevel.Information, string title = "", object parent = null, string okText = null, Action dismissed = null)
    {
        // Local time with no date.
        var line = $"[{DateTime.Now:HH:mm:ss}] {level}: {message}";
        Trace.WriteLine(line);
        if (Has(target, MessageTarget.Console))
        {
            Console.WriteLine(line);
        }
        if (Has(target, MessageTarget.File))
        {
            // Only IOException is ignored. Any other exception from the write reaches the caller.
            try
            {
                File.AppendAllText(Path.Combine(GetSaveFolder("Logs"), "messages.log"), line + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }
        var logOnly = MessageTarget.Console | MessageTarget.Debug | MessageTarget.File;
        // Any bit outside Console, Debug and File asks for a message box. With no IMessageBox
        // registered, nothing is shown and dismissed is never called.
        if ((target & ~logOnly) != 0 && Service<IMessageBox>() is { } messageBox)
        {
            messageBox.Show(string.IsNullOrEmpty(title) ? message : title + Environment.NewLine + message);
            // This runs right after Show returns, and only on the message box path.
            dismissed?.Invoke();
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// A zero flag would make the bit test always true, so a zero flag matches only an empty
    /// target.
    /// </summary>
    static bool Has(MessageTarget target, MessageTarget flag) => flag == 0 ? target == 0 : (target & flag) == flag;

    // ---- navigation ----

    /// <summary>A type of the app by its simple name (pages and view models live in namespace WhisperUI).</summary>
    static Type FindAppType(string name)
        => typeof(XamarinExtension).Assembly.GetType("WhisperUI." + name)
           ?? typeof(XamarinExtension).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Page).IsAssignableFrom(t));

    /// <summary>Shows a page through the app's page navigator (root page), else its navigation service or host frame.</summary>
    static void NavigateToPage(Type page, object parameter, object payload)
    {
        if (page == null) return;
        // Order of precedence: page navigator, then navigation service, then the host frame. Only
        // the navigator receives the payload. With none registered, nothing happens.
        if (Service<IPageNavigator>() is { } navigator)
        {
            navigator.NavigateToPage(page, parameter, payload);
        }
        else if (Service<WhisperUI.INavigation>() is { } navigation)
        {
            navigation.Navigate(page, parameter);
        }
        else
        {
            Service<IHostNavigator>()?.AppFrame?.Navigate(page, parameter);
        }
    }

    /// <summary>Opens <paramref name="pageType"/> above the current page: in a frame shown by the UI presenter when there is one, else by navigation.</summary>
    public static void NavigateModal(this object parent, Type pageType, object parameter = null, string name = null, Action<UIElement> frameCallback = null,
        bool isFullScreen = false, bool animated = true, object uiSource = null, bool hideNavigationBar = false, string webKey = null,
        bool readerMode = false, string title = null, bool isPopover = false, bool canDismiss = true, object bindingContext = null)
    {
        if (pageType == null) return;
        // webKey is the parameter only when no parameter was given.
        parameter ??= webKey;
        if (Service<IUIElementPresenter>() is { } presenter)
        {
            var frame = new Frame();
            // Navigate runs before presenting so frame.Content exists to push and to take the
            // DataContext. Setting DataContext afterwards replaces any context the page set for
            // itself.
            frame.Navigate(pageType, parameter);
            if (bindingContext != null && frame.Content is FrameworkElement element)
            {
                element.DataContext = bindingContext;
            }
            IDismissables.Push(frame.Content);
            presenter.Present(frame);
            if (bindingContext is NativeHandlerEventHub presentedHub)
            {
                // The close request is marshalled to the UI thread. It pops whatever is on top of
                // IDismissables and dismisses the presented element.
                presentedHub.CloseNeed += (_, _) => Initializer.RunAtUI(() =>
                {
                    IDismissables.Pop();
                    presenter.DismissPresented();
                });
            }
            frameCallback?.Invoke(frame);
            // Returning here keeps the navigation path below from opening the page a second time.
            return;
        }
        // The page frame reads these flags (DroidFrameControl.ApplyPageConfig).
        NavigateToPage(pageType, parameter, new Dictionary<string, object>
        {
            ["HasCloseButton"] = canDismiss,
            ["HasBackButton"] = !hideNavigationBar,
        });
        // Without an IPageNavigator, a hub's close request is not wired on this path.
        if (bindingContext is NativeHandlerEventHub hub && Service<IPageNavigator>() is { } navigator)
        {
            hub.CloseNeed += (_, _) => Initializer.RunAtUI(() => navigator.TryClose());
        }
        // On the navigation path no frame exists, so the callback gets null.
        frameCallback?.Invoke(null);
    }

    /// <summary>
    /// With no parent and a null parameter, webKey is null too, so the page gets no parameter.
    /// </summary>
    public static void NavigateModal(Type pageType, string name, object uiSource = null, object bindingContext = null)
        => NavigateModal(null, pageType, null, name, uiSource: uiSource, bindingContext: bindingContext);

    /// <summary>
    /// A title (IMDb id <paramref name="obj"/>) or another page (<paramref name="sourceType"/> with <paramref name="parameter"/>)
    /// was tapped: opens the page (the app's MovieDetailPage for a title), modally when <paramref name="isModal"/>.
    /// </summary>
    public static Task IIMDbItemTappedStatic(object obj = null, object parent = null, object item = null, Type sourceType = null, object parameter = null, bool isModal = false, bool dontlightren = false)
    {
        // obj is used only when no sourceType was given and it is a non-empty string. A given
        // parameter is kept.
        if (sourceType == null && obj is string imdbId && imdbId.Length > 0)
        {
            sourceType = FindAppType("MovieDetailPage");
            parameter ??= imdbId;
        }
        if (sourceType == null) return Task.CompletedTask;
        if (isModal)
        {
            NavigateModal(parent, sourceType, parameter, sourceType.Name, uiSource: parent);
        }
        else
        {
            NavigateToPage(sourceType, parameter, null);
        }
        return Task.CompletedTask;
    }

    /// <summary>Opens the page of a view model ("XxxPageViewModel" shows on "XxxPage"), with the view model as parameter.</summary>
    public static void GotoPage(this object source, object viewModel)
    {
        if (viewModel == null) return;
        var type = viewModel.GetType();
        // Example: "MovieDetailPageViewModel" becomes "MovieDetailPage". A type without the suffix
        // keeps its whole name.
        var name = type.Name.EndsWith("ViewModel", StringComparison.Ordinal) ? type.Name.Substring(0, type.Name.Length - "ViewModel".Length) : type.Name;
        // The view model's own namespace is tried first. If no page is found, page is null and
        // NavigateToPage does nothing.
        var page = type.Assembly.GetType(type.Namespace + "." + name) ?? FindAppType(name);
        NavigateToPage(page, viewModel, null);
    }

    /// <summary>The settings navigation controller that hosts <paramref name="uiSource"/> (null when there is none).</summary>
    public static ParallaxGalleryControl.SettingsUINavigationController GetGotoPage(object uiSource)
    {
        var current = uiSource as DependencyObject;
        while (current != null)
        {
            if (current is ParallaxGalleryControl.SettingsUINavigationController controller) return controller;
            // The visual parent comes first. The logical Parent covers elements that are not in
            // the visual tree.
            current = VisualTreeHelper.GetParent(current) ?? (current as FrameworkElement)?.Parent;
        }
        return null;
    }

    /// <summary>The settings page shown on the profile tab.</summary>
    public static SetttingsGroup GetNewGroupForProfile() => WhisperUI.ConstantValues.GetGroup("settings.json", true);

    /// <summary>Opens a link in the system browser; false when it could not.</summary>
    public static async Task<bool> TryOpenAsync(string url)
    {
        if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return false;
        try
        {
            // If the launcher returns false, false is returned without trying the fallback. Only
            // an exception falls through to Process.Start.
            return await global::Windows.System.Launcher.LaunchUriAsync(uri);
        }
        catch (Exception)
        {
        }
        try
        {
            // UseShellExecute is needed for a URL to open in the default browser rather than be
            // run as a program.
            Process.Start(new ProcessStartInfo(uri.ToString()) { UseShellExecute = true });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    // ---- menus ----

    /// <summary>
    /// Lets the user pick one of <paramref name="items"/> (shown with <paramref name="viewModeName"/>): as an action sheet added
    /// to <paramref name="parent"/> (a panel's children; <paramref name="callback"/> may place it) or shown by
    /// <paramref name="UIElementPresenter"/>, else as a menu at <paramref name="showAt"/>. <paramref name="onClick"/> gets the choice.
    /// </summary>
    public static void BuildMenu<T>(this T[] items, Action<T> onClick, Func<T, string> viewModeName = null, object showAt = null, object page = null,
        string title = null, string message = null, bool showCancel = false, object parent = null, Action<Control> callback = null,
        bool rightTapped = false, bool showOnClick = false, object viewController = null, object payload = null,
        IContextMenuBuilder builder = null, IUIElementPresenter UIElementPresenter = null, string sessionId = null)
        => ShowMenu(items, onClick, viewModeName, showAt, title, message, showCancel, parent, callback, UIElementPresenter);

    /// <summary>As <see cref="BuildMenu{T}(T[], Action{T}, Func{T, string}, object, object, string, string, bool, object, Action{Control}, bool, bool, object, object, IContextMenuBuilder, IUIElementPresenter, string)"/>, called on the view model that owns the menu.</summary>
    public static void BuildMenu<T>(this object owner, T[] items, Action<T> onSelected, Func<T, string> display = null, object showAt = null, object page = null,
        string title = null, string message = null, bool showCancel = false, object parent = null, Action<Control> callback = null,
        bool rightTapped = false, bool showOnClick = false, IContextMenuBuilder Builder = null, IUIElementPresenter IUIElementPresenter = null)
        => ShowMenu(items, onSelected, display, showAt, title, message, showCancel, parent, callback, IUIElementPresenter);

    /// <summary>A menu of named actions; picking one runs it.</summary>
    public static void BuildMenu(Dictionary<string, Action> actions, object showAt, object page, string title, string message,
        object parent = null, Action<Control> callback = null, IContextMenuBuilder builder = null, IUIElementPresenter presenter = null)
    {
        if (actions == null) return;
        // Keys become the items in dictionary enumeration order. A Cancel button is always shown,
        // and a null action is skipped.
        ShowMenu(actions.Keys.ToArray(), key => actions[key]?.Invoke(), key => key, showAt, title, message, true, parent, callback, presenter);
    }

    static void ShowMenu<T>(T[] items, Action<T> onSelected, Func<T, string> display, object showAt, string title, string message,
        bool showCancel, object parent, Action<Control> callback, IUIElementPresenter presenter)
    {
        if (items == null || items.Length == 0) return;
        string Text(T item) => display?.Invoke(item) ?? item?.ToString() ?? string.Empty;
        // Everything is built on the UI thread, so this method returns before the menu appears.
        Initializer.RunAtUI(() =>
        {
            // parent may be a UIElementCollection itself or a Panel whose children are used.
            var children = parent as UIElementCollection ?? (parent as Panel)?.Children;
            // A flyout is used only when there is neither a parent collection nor a presenter and
            // showAt is a FrameworkElement. Otherwise, without a place to show it, nothing is
            // shown.
            if (children == null && presenter == null && showAt is FrameworkElement anchor)
            {
                var flyout = new MenuFlyout();
                if (!string.IsNullOrEmpty(title))
                {
                    // The title is a disabled item, so it reads as a header and cannot be picked.
                    flyout.Items.Add(new MenuFlyoutItem { Text = title, IsEnabled = false });
                    flyout.Items.Add(new MenuFlyoutSeparator());
                }
                foreach (var item in items)
                {
                    var menuItem = new MenuFlyoutItem { Text = Text(item) };
                    menuItem.Click += (_, _) => onSelected?.Invoke(item);
                    flyout.Items.Add(menuItem);
                }
                flyout.ShowAt(anchor);
                return;
            }
            if (children == null && presenter == null) return;

            var panel = new StackPanel { Spacing = 8, Padding = new Thickness(16) };
            if (!string.IsNullOrEmpty(title)) panel.Children.Add(new TextBlock { Text = title, FontWeight = Microsoft.UI.Text.FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
            if (!string.IsNullOrEmpty(message)) panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            // No selection mode plus item clicks means a tap raises ItemClick without leaving an
            // item selected.
            var list = new ListView { SelectionMode = ListViewSelectionMode.None, IsItemClickEnabled = true };
            foreach (var item in items)
            {
                list.Items.Add(new ListViewItem { Content = Text(item), Tag = item });
            }
            panel.Children.Add(list);
            var sheet = new UserControl
            {
                Content = new Border { Child = panel, Background = new SolidColorBrush(IsDarkTheme() ? Colors.Black : Colors.White), CornerRadius = new CornerRadius(8) },
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            void Close()
            {
                if (children != null) children.Remove(sheet);
                else presenter.DismissPresented();
            }
            list.ItemClick += (_, e) =>
            {
                // The sheet is removed before onSelected runs.
                Close();
                // For items added as ListViewItem, ClickedItem can come back as the item's Content
                // (the text) instead of the container, so the item is looked up by Content. With
                // two items of the same text, the first one wins.
                var clickedItem = e.ClickedItem as ListViewItem ?? list.Items.OfType<ListViewItem>().FirstOrDefault(i => Equals(i.Content, e.ClickedItem));
                if (clickedItem is { Tag: T picked }) onSelected?.Invoke(picked);
                else if (clickedItem is { } clicked && clicked.Tag == null) onSelected?.Invoke(default);
            };
            if (showCancel)
            {
                var cancel = new Button { Content = Translate("Cancel"), HorizontalAlignment = HorizontalAlignment.Stretch };
                cancel.Click += (_, _) => Close();
                panel.Children.Add(cancel);
            }
            if (children != null) children.Add(sheet);
            else presenter.Present(sheet);
            // The callback receives the sheet after it has been added or presented.
            callback?.Invoke(sheet);
        });
    }

    // ---- video info ----

    /// <summary>The app's video info extractor (server and proxy from its configuration).</summary>
    public static RawVideoInfoExtractor CreateRawVideoInfoExtractor() => WhisperUI.YoutubeExplodeVideoExtractor.CreateRawVideoInfoExtractor();

    /// <summary>True when the video info extractor knows the host.</summary>
    public static bool CanExtractorHostNames(string host) => RawVideoInfoExtractor.CanExtract(host);

    // ---- settings items ----

    /// <summary>Makes the entry's view be built (once, when first shown) by the app's UIElement factory.</summary>
    public static void InitDelegateLazyObj(SetttingsGroup.Item item, object payload)
    {
        if (item == null) return;
        // The factory reads CurrentOption when the view is built, not now. A null UIElementGettr
        // yields null.
        item.RuntimeObj = new WhisperUI.DeferedUIView(() => ParallaxGalleryControl.Initializer.CurrentOption.UIElementGettr?.Invoke(item), item.DefaultValue ?? item.Key);
    }

    /// <summary>Makes the entry's view be built (once, when first shown) by <paramref name="factory"/>.</summary>
    public static void InitDelegateLazyObjFuncLazy(SetttingsGroup.Item item, Func<UIElement> factory)
    {
        if (item == null) return;
        item.RuntimeObj = new WhisperUI.DeferedUIView(factory, item.DefaultValue ?? item.Key);
    }

    /// <summary>Gives an EXTDOC source a local folder to download into when it has none (or it is gone).</summary>
    public static void UpdateEXTDocLocalPath(IDictionary<string, string> runtimeSettings)
    {
        if (runtimeSettings == null) return;
        // The path is replaced when it is missing, empty, or the folder no longer exists.
        if (!runtimeSettings.TryGetValue("LocalPath", out var path) || string.IsNullOrEmpty(path) || !Directory.Exists(path))
        {
            runtimeSettings["LocalPath"] = GetSaveFolder("EXTDOC");
        }
    }

    // ---- files, text, language ----

    /// <summary>Text of a file; a relative path is taken from the app folder. Null when it does not exist.</summary>
    public static string ReadFileContent(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        // A relative path is resolved against the app's base directory, not the current working
        // directory.
        var fullPath = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
        return File.Exists(fullPath) ? File.ReadAllText(fullPath) : null;
    }

    /// <summary>The UI language (culture name, e.g. "en-US").</summary>
    public static string GetCurrentLanguage() => CultureInfo.CurrentUICulture.Name;

    /// <summary>Translates each part of a comma separated list.</summary>
    public static string TranslateComma(string text)
        => text == null ? null : string.Join(", ", text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(part => Translate(part)));

    // ---- look ----

    public static bool IsHorizontal() => !IsDROID && !IsIOS;

    public static bool IsDarkTheme()
    {
        try
        {
            // Any exception while reading the theme counts as light.
            return Application.Current?.RequestedTheme == ApplicationTheme.Dark;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Lays a blurred (acrylic) background on the grid, tinted for the theme ("Light", "Dark" or "Default").</summary>
    public static void AddBlurToGrid(this Grid grid, string key, string theme = "Default", global::Windows.UI.Color? tint = null, bool isEnabled = true, bool autoAdjustColors = true)
    {
        if (grid == null) return;
        if (!isEnabled)
        {
            grid.Background = null;
            return;
        }
        // "Dark" and "Light" force the look. Any other value follows the app's requested theme.
        var dark = theme == "Dark" || (theme != "Light" && IsDarkTheme());
        var color = tint ?? (dark ? Colors.Black : Colors.White);
        // The tint opacity is 0.6 when dark and 0.4 when light. With autoAdjustColors false, it is
        // 0.5 either way.
        grid.Background = new AcrylicBrush
        {
            TintColor = color,
            FallbackColor = color,
            TintOpacity = autoAdjustColors ? (dark ? 0.6 : 0.4) : 0.5,
        };
    }

    /// <summary>Applies the "ThemeColor" setting ("#RRGGBB" or "r,g,b"; empty = system color) as the app's accent color.</summary>
    public static void UpdateGlobalTintColor()
    {
        var windowAccessor = Service<WhisperUI.IWindowAccessor>();
        // Without a window accessor, the setting is not applied.
        if (windowAccessor == null) return;
        var text = WhisperUI.SettingService.Get<string>("ThemeColor", null);
        // An empty or unparseable setting falls back to the system accent color.
        if (TryParseColor(text, out var color))
        {
            windowAccessor.SetSystemAccentColor(color);
        }
        else
        {
            windowAccessor.SetSystemAccentColor(new global::Windows.UI.ViewManagement.UISettings().GetColorValue(global::Windows.UI.ViewManagement.UIColorType.Accent));
        }
    }

    static bool TryParseColor(string text, out global::Windows.UI.Color color)
    {
        color = default;
        if (string.IsNullOrWhiteSpace(text)) return false;
        text = text.Trim();
        // Accepts "#RRGGBB" (7 chars) or "#AARRGGBB" (9). For 7 chars the top byte of value is 0,
        // so alpha is forced to 255. Example: "#80FF0000" gives a=0x80, r=0xFF, g=0, b=0.
        if (text.StartsWith('#') && (text.Length == 7 || text.Length == 9)
            && uint.TryParse(text.AsSpan(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
        {
            var a = text.Length == 9 ? (byte)(value >> 24) : (byte)255;
            color = global::Windows.UI.Color.FromArgb(a, (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }
        var parts = text.Split(',');
        // Decimal "r,g,b", each 0 to 255. A value such as 256 fails byte.TryParse, and alpha is
        // always 255.
        if (parts.Length == 3 && byte.TryParse(parts[0], out var r) && byte.TryParse(parts[1], out var g) && byte.TryParse(parts[2], out var b))
        {
            color = global::Windows.UI.Color.FromArgb(255, r, g, b);
            return true;
        }
        return false;
    }

    /// <summary>A brush of a color text ("#RRGGBB", "#AARRGGBB" or "r,g,b").</summary>
    public static SolidColorBrush ToBrush(this string color)
        => new SolidColorBrush(TryParseColor(color, out var value) ? value : Colors.Transparent);

    // ---- clipboard ----

    /// <summary>Puts the text on the clipboard.</summary>
    public static void SetClipboard(this string text)
    {
        // Null is put on the clipboard as empty text. This method does not switch threads;
        // SetTextAsync runs it on the UI thread.
        var package = new global::Windows.ApplicationModel.DataTransfer.DataPackage();
        package.SetText(text ?? string.Empty);
        global::Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
    }

    /// <summary>Puts the text on the clipboard (on the UI thread).</summary>
    public static Task SetTextAsync(this string text)
    {
        var done = new TaskCompletionSource();
        Initializer.RunAtUI(() =>
        {
            try
            {
                SetClipboard(text);
                done.TrySetResult();
            }
            catch (Exception ex)
            {
                // A clipboard failure surfaces through the returned task, not on the UI thread.
                done.TrySetException(ex);
            }
        });
        return done.Task;
    }

    // ---- images ----

    static byte[] Asset(string name)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Assets", name);
        // A missing asset gives an empty array, not null. The properties below cache it, so a
        // missing file is not looked for again, and SetImageSource shows nothing for it.
        return File.Exists(path) ? File.ReadAllBytes(path) : Array.Empty<byte>();
    }

    /// <summary>
    /// Each asset is read once on first use and then kept for the life of the process.
    /// </summary>
    static byte[] _imdbBits, _rottenBits, _folderBits, _fileBits, _progressRingBytes;
    public static byte[] imdbBits => _imdbBits ??= Asset("imdb.png");
    public static byte[] rottenBits => _rottenBits ??= Asset("rotten.png");
    public static byte[] folderBits => _folderBits ??= Asset("folder.png");
    public static byte[] fileBits => _fileBits ??= Asset("file.png");
    public static byte[] ProgressRingBytes => _progressRingBytes ??= Asset("loading.png");

    /// <summary>A bitmap of the image data in <paramref name="stream"/> (null when there is none).</summary>
    public static BitmapImage GetBitmapImage(Stream stream)
    {
        if (stream == null) return null;
        // The data is copied so the caller's stream is not read by the bitmap after this returns.
        var memory = new MemoryStream();
        stream.CopyTo(memory);
        if (memory.Length == 0) return null;
        // CopyTo leaves the position at the end, so the stream must be rewound before the bitmap
        // reads it.
        memory.Position = 0;
        var bitmap = new BitmapImage();
        bitmap.SetSource(memory.AsRandomAccessStream());
        return bitmap;
    }

    /// <summary>Shows the image data (none when empty).</summary>
    public static void SetImageSource(this Image image, byte[] bytes)
    {
        if (image == null) return;
        // Null or empty data clears the image.
        image.Source = bytes == null || bytes.Length == 0 ? null : GetBitmapImage(new MemoryStream(bytes));
    }
}
