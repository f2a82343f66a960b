/*
 * Sets up and runs the application's main window: it creates the show/hide and exit commands,
 * styles the title bar, and picks the first page and window size from whichever app-variant flag
 * in AppGlobalSettings is set. On its first visibility change it builds the background, which is
 * either a ComputeSharp shader panel or a system backdrop chosen by a settings string. The
 * show/hide command moves between this window and a secondary window (the immerse window or the
 * float window). Those windows are created lazily, kept in fields and reused until they are
 * closed, and their static LastPosition is seeded from this window's position. Closing the window
 * by either route disposes every HTTP server the app started.
 */
using System.Runtime.CompilerServices;

using Microsoft.UI;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

using WinUIEx;

using ComputeSharp;
using ComputeSharp.WinUI;
using ComputeSharp.SwapChain.Shaders;

using WhisperUI.Views;
using WhisperUI.HttpStartServers;
using SCORPIOXINC.Toolkit.Std;
using H.NotifyIcon;
using Microsoft.UI.Xaml.Media.Animation;
using WhisperUI.Apps.WhisperUI;

namespace WhisperUI;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Public so the tray icon and other UI can invoke it; toggles either the immerse window or the
    /// main window together with the float window, depending on the app variant.
    /// </summary>
    public SimpleCommand ShowHideWindowCommand;
    /// <summary>
    /// Turns off App's closed-event handling, removes the tray icon and closes the main window.
    /// </summary>
    public SimpleCommand ExitApplicationCommand;

    /// <summary>
    /// Created on first use by ShowHideWindowCommand and recreated only when it is null or closed;
    /// hiding it keeps the same instance for the next toggle.
    /// </summary>
    private FloatWindow? _floatWindow;
    /// <summary>
    /// Managed like _floatWindow, but only in the InstantMicToText and WhisperUI variants, where it
    /// takes the place of hiding the main window.
    /// </summary>
    private ImmerseWindow? _immerseWindow;
    /// <summary>
    /// Set only by SetupBackground for the shader backgrounds; remains null when a system backdrop
    /// or no background is chosen.
    /// </summary>
    private AnimatedComputeShaderPanel? panel;

    /// <summary>
    /// The order matters: commands first, then the XAML, then the title bar, navigation, theme
    /// colours and close hooks, all of which need the loaded components.
    /// </summary>
    public MainWindow()
    {
        // The commands are built before InitializeComponent, so they already exist when the markup
        // is loaded.
        InitCommands();
        InitializeComponent();

        // Content is drawn under the system title bar, and MyTitleBar becomes the drag region; the
        // caption buttons are recoloured below to match.
        ExtendsContentIntoTitleBar = true;
        SetTitleBar(MyTitleBar);
        // This handler removes itself the first time it runs, so background setup and install-ID
        // creation happen only once per window.
        VisibilityChanged += MainWindow_VisibilityChanged;

        // Registers this instance as the application-wide window before navigation, so pages
        // created during navigation can reach it.
        GlobalApp.Window = this;

        Title = AppInfo.PackageDisplayName;

        // Navigation can also resize the window or pin it on top, so it runs before the theme and
        // close handlers are attached.
        NavigateToRootPage();
        // With an adaptive theme the system colours stay as they are. A fixed dark theme makes the
        // title bar and button backgrounds transparent with white glyphs. A fixed light theme
        // changes only the glyphs to black. If both flags are set, the light branch runs last and
        // its black glyphs win.
        if (!AppGlobalSettings.AdaptiveTheme)
        {
            if (AppGlobalSettings.UseDarkTheme)
            {
                var titleBar = GetAppWindowForCurrentWindow().TitleBar;
                titleBar.BackgroundColor = Colors.Transparent;
                titleBar.InactiveBackgroundColor = Colors.Transparent;
                titleBar.ButtonBackgroundColor = Colors.Transparent;
                titleBar.ButtonInactiveBackgroundColor = Colors.Transparent;
                titleBar.ButtonInactiveForegroundColor = Colors.White;
                titleBar.ButtonForegroundColor = Colors.White;
            }

            if (AppGlobalSettings.UseLightTheme)
            {
                var titleBar = GetAppWindowForCurrentWindow().TitleBar;
                titleBar.ButtonInactiveForegroundColor = Colors.Black;
                titleBar.ButtonForegroundColor = Colors.Black;
            }
        }

        // Hands this window's DispatcherQueue to the container's dispatcher accessor so other code
        // can queue work onto the UI thread.
        IOC.Container.GetInstance<IDispatcherAccessor>().Dispatcher = this.DispatcherQueue;
        // Keeps FloatWindow.LastPosition tracking this window until a float window exists; see
        // Wm_PositionChanged.
        WindowManager.Get(this).PositionChanged += Wm_PositionChanged;
        // Both the XAML Closed event and the AppWindow Closing event call CloseHttpServers, so the
        // servers are disposed whichever close path fires. They get a Dispose call from each path
        // that fires.
        Closed += MainWindow_Closed;
        GetAppWindowForCurrentWindow().Closing += AppWindow_Closing;
        // The tray icon, which gives access to the two commands, is shown only in the downloader
        // and media-server variants; in the others it stays at its XAML visibility.
        if (AppGlobalSettings.IsDownloaderApp || AppGlobalSettings.IsScorpioMediaServerApp)
        {
            TrayIcon.Visibility = Visibility.Visible;
        }
    }

    private void AppWindow_Closing(AppWindow sender, AppWindowClosingEventArgs args)
    {
        CloseHttpServers();
    }

    private void MainWindow_Closed(object sender, WindowEventArgs args)
    {
        CloseHttpServers();
    }

    /// <summary>
    /// The server taken from the container is disposed without a null check. The four "Mini"
    /// singletons use ?., so any that were never started are skipped.
    /// </summary>
    private static void CloseHttpServers()
    {
        IOC.Container.GetInstance<IHttpStartServer>().Dispose();
        XChatGPTHttpStartServerMini.Instance?.Dispose();
        HotKeyHttpStartServerMini.Instance?.Dispose();
        RagHttpStartServerMini.Instance?.Dispose();
        StreamWhisperHttpStartServerMini.Instance?.Dispose();
    }

    private void InitCommands()
    {
        // ??= leaves an existing command in place. Inside, App.MainWindow is used rather than
        // this, and the command does nothing while it is null. The InstantMicToText/WhisperUI
        // variants toggle only the immerse window. Every other variant hides or shows the main
        // window and, when UseFloatWindow is on, shows the float window in its place.
        ShowHideWindowCommand ??= new SimpleCommand(async _ =>
        {
            var appWindow = App.MainWindow;
            if (appWindow is null) return;

            if (AppGlobalSettings.IsInstantMicToTextApp || AppGlobalSettings.IsWhisperUIApp)
            {
                // != true also counts a null window as not visible, so the first call goes on to
                // create it.
                if (_immerseWindow?.Visible != true)
                {
                    // A closed WinUI window cannot be shown again, so a closed instance is
                    // replaced with a new one rather than reused.
                    if (_immerseWindow is null || _immerseWindow.IsClosed)
                    {
                        _immerseWindow = new()
                        {
                            Title = string.Empty,
                        };

                        // Restoring from the immerse window runs this same command. Because the
                        // immerse window is visible at that moment, that call takes the hide
                        // branch.
                        _immerseWindow.RequestRestore += (_, _) => ShowHideWindowCommand?.Execute(null);
                        // A new Closed handler is added each time a window is created. Each
                        // handler closes the window the field holds when the main window closes,
                        // so no secondary window outlives it.
                        Closed += (s, a) =>
                        {
                            _immerseWindow.Close();
                        };

                        // A LastPosition of (0, 0) counts as unset. The window is then placed at
                        // the main window's top, 136 px left of its right edge; for example, a
                        // main window at X=100 and 1000 wide gives X=964.
                        if (ImmerseWindow.LastPosition.Item1 == 0 && ImmerseWindow.LastPosition.Item2 == 0)
                        {
                            var position = AppWindow.Position;
                            ImmerseWindow.LastPosition = new(position.X + AppWindow.Size.Width - 136, position.Y);
                        }
                    }

                    // Activate, then an explicit Show, then RestorePosition, so the window is on
                    // screen before it is moved to LastPosition.
                    _immerseWindow.Activate();
                    _immerseWindow.AppWindow.Show();
                    _immerseWindow.RestorePosition();
                }
                else
                {
                    // Only hidden, not closed, so the same instance and its position are reused on
                    // the next toggle.
                    _immerseWindow?.AppWindow?.Hide();
                }

            }
            else
            {
                // Without the immerse window, the main window itself is toggled: hiding it can
                // bring up the float window, and showing it hides the float window again.
                if (appWindow.Visible)
                {
                    appWindow.AppWindow.Hide();
                    if (AppGlobalSettings.UseFloatWindow)
                    {
                        if (_floatWindow is null || _floatWindow.IsClosed)
                        {
                            _floatWindow = new()
                            {
                                Title = string.Empty,
                            };

                            _floatWindow.RequestRestore += (_, _) => ShowHideWindowCommand?.Execute(null);
                            Closed += (s, a) =>
                            {
                                _floatWindow.Close();
                            };

                            // Same (0, 0)-means-unset rule as for the immerse window.
                            // Wm_PositionChanged normally keeps this value current before the
                            // first float window exists.
                            if (FloatWindow.LastPosition.Item1 == 0 && FloatWindow.LastPosition.Item2 == 0)
                            {
                                var position = AppWindow.Position;
                                FloatWindow.LastPosition = new(position.X + AppWindow.Size.Width - 136, position.Y);
                            }
                        }

                        _floatWindow.Activate();
                        _floatWindow.AppWindow.Show();
                        _floatWindow.RestorePosition();
                    }
                }
                else
                {
                    // The float window is hidden before the main window returns, so the two are
                    // never both shown from this path.
                    if (AppGlobalSettings.UseFloatWindow)
                    {
                        _floatWindow?.AppWindow?.Hide();
                    }
                    appWindow.AppWindow.Show();
                }
            }
        });

        // The flag is cleared before Close is called, so App reads it as false while the main
        // window closes. The tray icon is disposed first so it does not stay in the notification
        // area.
        ExitApplicationCommand ??= new SimpleCommand(async _ =>
        {
            App.HandleClosedEvents = false;
            TrayIcon.Dispose();
            App.MainWindow?.Close();
        });
    }

    /// <summary>
    /// Runs only while no float window has been created. After that the float window's own position
    /// is kept, even if it is later closed, because the field is not cleared. For example, a move
    /// to X=200 with an 800-wide window sets LastPosition to (864, Y).
    /// </summary>
    private void Wm_PositionChanged(object sender, Windows.Graphics.PointInt32 e)
    {
        if (_floatWindow == null)
        {
            FloatWindow.LastPosition = new(e.X + AppWindow.Size.Width - 136, e.Y);
        }
    }

    /// <summary>
    /// Goes from the WinUI window to its HWND, then to a WindowId, and returns the AppWindow for
    /// that id. It is used here to reach the caption-button colours.
    /// </summary>
    private AppWindow GetAppWindowForCurrentWindow()
    {
        IntPtr hWnd = WinRT.Interop.WindowNative.GetWindowHandle(this);
        WindowId wndId = Win32Interop.GetWindowIdFromWindow(hWnd);
        return AppWindow.GetFromWindowId(wndId);
    }

    /// <summary>
    /// Runs only on the first visibility change, because it unsubscribes itself. It creates the
    /// install ID if none is stored and reports it once through the event tracker, then builds the
    /// background.
    /// </summary>
    private void MainWindow_VisibilityChanged(object sender, WindowVisibilityChangedEventArgs args)
    {
        if (AppGlobalSettings.InstalledID.IsEmptyItems())
        {
            AppGlobalSettings.InstalledID = Guid.NewGuid().ToString();
            IOC.Container.GetInstance<dalnefen.Toolkit14.ICustomEvent>().TrackEvent("NewInstalledID", new Dictionary<string, string> { { "ID", AppGlobalSettings.InstalledID } });
        }
        // Unsubscribing here keeps SetupBackground from running again, which would insert another
        // shader panel.
        VisibilityChanged -= MainWindow_VisibilityChanged;

        if (panel != null)
        {
            panel.IsPaused = !args.Visible;
        }
        SetupBackground();

        // The image layer is set separately from the backdrop, so it can appear over any
        // background choice.
        backgroundImage.Visibility = AppGlobalSettings.UseBackgroundImage ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Reads the SystemBackdrops setting string. The two shader choices put a new animated panel at
    /// index 0 of background, behind its other children. The other choices set the window's
    /// SystemBackdrop. An unknown value, or an unsupported acrylic or Mica backdrop, leaves the
    /// window's default backdrop in place.
    /// </summary>
    private void SetupBackground()
    {
        switch (AppGlobalSettings.SystemBackdrops)
        {
            case nameof(SoundSinusWave):
                {
                    background.Visibility = Visibility.Visible;

                    // IUnkownFunctions owns the float buffer that the shader reads through
                    // HeightBufferOjbect. ConstantValues.HeightBufferBytes is the array copied
                    // into that buffer.
                    var f = IOC.Container.GetInstance<IUnkownFunctions>();

                    f.CopyFromFloats(null);

                    // A new 8-element array, all zeros, is made and copied into the buffer, so the
                    // wave starts flat.
                    ConstantValues.HeightBufferBytes = new float[8];

                    f.CopyFromFloats(ConstantValues.HeightBufferBytes);

                    // The runner calls this lambda every frame with the elapsed time. While
                    // ConstantValues.SoundSinusWave is false, the heights are zeroed. The all-zero
                    // check means the copy to the buffer is done only on the first frame after the
                    // flag goes false, not on every frame.
                    var runner = new ShaderRunner<SoundSinusWave>(t =>
                    {
                        if (!ConstantValues.SoundSinusWave)
                        {
                            bool IsAllZero = true;

                            foreach (var item in ConstantValues.HeightBufferBytes)
                            {
                                if (item != 0)
                                {
                                    IsAllZero = false;
                                    break;
                                }
                            }

                            if (!IsAllZero)
                            {
                                for (int i = 0; i < ConstantValues.HeightBufferBytes.Length; i++)
                                {
                                    ConstantValues.HeightBufferBytes[i] = 0;
                                }
                                f.CopyFromFloats(ConstantValues.HeightBufferBytes);
                            }
                        }
                        // Time is passed in seconds as a float. The buffer is cast with as, so
                        // anything that is not a ReadWriteBuffer<float> is passed as null.
                        return new SoundSinusWave(
                            (float)t.TotalSeconds,
                            f.HeightBufferOjbect as ReadWriteBuffer<float>
                        );
                    });
                    // Kept in the panel field. Insert(0, …) puts the shader behind any other
                    // children of background.
                    panel = new()
                    {
                        ShaderRunner = runner
                    };
                    panel.IsPaused = false;

                    background.Children.Insert(0, panel);
                }
                break;
            case "Animation":
                {
                    background.Visibility = Visibility.Visible;

                    // The particle shader takes only the elapsed seconds, so it needs no buffer
                    // set up beforehand.
                    var runner = new ShaderRunner<ParticleShader>(t =>
                    {
                        return new ParticleShader((float)t.TotalSeconds);
                    });
                    panel = new()
                    {
                        ShaderRunner = runner
                    };
                    panel.IsPaused = false;

                    background.Children.Insert(0, panel);
                }
                break;
            // The bool results are thrown away; when a backdrop is unsupported, the window simply
            // keeps its default.
            case "Acrylic":
                _ = TrySetDesktopAcrylicBackdrop();
                break;
            case nameof(NotepadPageShaders.Transparent):
                _ = TrySetTransparentTintBackdrop();
                break;
            case nameof(NotepadPageShaders.Mica):
                _ = TrySetMicaBackdrop(false);
                break;
            case nameof(NotepadPageShaders.MicaAlt):
                _ = TrySetMicaBackdrop(true);
                break;
            default:
                break;
        }

        // Sets acrylic only if the controller reports support, and returns whether it did.
        bool TrySetDesktopAcrylicBackdrop()
        {
            if (DesktopAcrylicController.IsSupported())
            {
                DesktopAcrylicBackdrop acrylicBackdrop = new();
                SystemBackdrop = acrylicBackdrop;

                return true;
            }

            return false;
        }

        // Has no support check and always returns true.
        bool TrySetTransparentTintBackdrop()
        {
            var backdrop = new TransparentTintBackdrop();
            this.SystemBackdrop = backdrop;
            return true;
        }

        // useMicaAlt picks MicaKind.BaseAlt instead of Base. Nothing is set if Mica is
        // unsupported.
        bool TrySetMicaBackdrop(bool useMicaAlt)
        {
            if (MicaController.IsSupported())
            {
                MicaBackdrop micaBackdrop = new()
                {
                    Kind = useMicaAlt ? MicaKind.BaseAlt : MicaKind.Base
                };
                SystemBackdrop = micaBackdrop;

                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Raised by NavigateRootCallback after each root navigation, with the target page Type as the
    /// sender.
    /// </summary>
    public static event EventHandler<EventArgs> NavigateRootChanged;

    /// <summary>
    /// Assigned only in the AIPhotoVideoUpscaler variant and null in all others, so callers must
    /// check it before invoking.
    /// </summary>
    public static Action<Type> NavigateRootCallback;

    /// <summary>
    /// An if/else chain over the variant flags in which the first true flag wins, so the order
    /// decides the page when more than one is set. Every branch navigates root without a transition
    /// animation. Many branches also set always-on-top and size through WindowManager, and some
    /// give a view model get/set callbacks so its always-on-top toggle controls this window.
    /// </summary>
    private void NavigateToRootPage()
    {
        if (AppGlobalSettings.IsDownloaderApp)
        {
            root.Navigate(typeof(DLShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsYtDlpApp || AppGlobalSettings.IsYtDlpMusicApp || AppGlobalSettings.IsPodcastDLApp || AppGlobalSettings.IsFRPCUIApp || AppGlobalSettings.IsSubtitleDownloaderApp)
        {
            {
                // Variants that share the downloader shell open at 720×720 with always-on-top
                // taken from settings; the subtitle downloader gets 960 height instead.
                var wm = WindowManager.Get(this);
                wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
                wm.Height = 720;
                wm.Width = 720;
                if (AppGlobalSettings.IsSubtitleDownloaderApp)
                {
                    wm.Height = 960;
                }
                root.Navigate(typeof(DLShellPage), null, new SuppressNavigationTransitionInfo());
            }
        }
        else if (AppGlobalSettings.IsMediaInfoProbeApp)
        {
            // The view model reads and writes always-on-top through these callbacks, which look up
            // the WindowManager each time.
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            MediaInfoPageViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            MediaInfoPageViewModel.AlwaysOnTopSetCallback = value =>
            {
                WindowManager.Get(this).IsAlwaysOnTop = value;
            };
            root.Navigate(typeof(MediaInfoPagePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsYouTubeNextApp)
        {
            root.Navigate(typeof(DLShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsTranslateProApp)
        {
            root.Navigate(typeof(TranslateProPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsTranslatorGPTApp)
        {
            root.Navigate(typeof(TranslateGPTPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsChatGPTApp)
        {
            root.Navigate(typeof(GPTShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsLLAMA3App || AppGlobalSettings.IsPhi3MiniApp || AppGlobalSettings.IsVoiceAssistantApp || AppGlobalSettings.IsLLAMA2App || AppGlobalSettings.IsChatGGUFApp || AppGlobalSettings.IsIntelliAIChatApp)
        {
            // Several chat-model variants share Llama2ChatPage. The page is told nothing about
            // which variant it is running in here.
            root.Navigate(typeof(Llama2ChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsChatPDFApp || AppGlobalSettings.IsVectorsAPIApp)
        {
            root.Navigate(typeof(GPTShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsLLaVAApp)
        {
            root.Navigate(typeof(LLaVAChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsJustNotepadApp)
        {
            // Notepad's status bar switches always-on-top through these callbacks; PasswordHello2
            // below reuses the same view-model hooks for PinPage.
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            NPStatusBarControlViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            NPStatusBarControlViewModel.AlwaysOnTopSetCallback = value =>
            {
                WindowManager.Get(this).IsAlwaysOnTop = value;
            };
            root.Navigate(typeof(NotepadPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsPasswordHello2App)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            NPStatusBarControlViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            NPStatusBarControlViewModel.AlwaysOnTopSetCallback = value =>
            {
                WindowManager.Get(this).IsAlwaysOnTop = value;
            };
            root.Navigate(typeof(PinPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAzureOpenAIChatApp)
        {
            root.Navigate(typeof(Llama2ChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAITinyBananaApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(AITinyBananaPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPhotoGeneratorApp)
        {
            var wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            // Only minimum sizes are set here, so the window keeps its default starting size but
            // cannot shrink below 960×600.
            wm.MinHeight = 600;
            wm.MinWidth = 960;

            root.Navigate(typeof(AIPhotoGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPhotoOpsApp)
        {
            // Opens at 1280×720 with a 960×600 minimum. The same layout is used by several media
            // and cocktails variants further down.
            var wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            wm.Height = 720;
            wm.Width = 1280;
            wm.MinHeight = 600;
            wm.MinWidth = 960;

            root.Navigate(typeof(AIPhotoOpsPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsImagineItApp)
        {
            {
                // Sets height and minimum width but not width, and wires the Notepad status-bar
                // callbacks to this window as well.
                var wm = WindowManager.Get(this);
                wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
                wm.Height = 720;
                wm.MinWidth = 720;
                if (AppGlobalSettings.IsSubtitleDownloaderApp)
                {
                    wm.Height = 960;
                }
            }
            { NPStatusBarControlViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop; }
            { NPStatusBarControlViewModel.AlwaysOnTopSetCallback = value => { WindowManager.Get(this).IsAlwaysOnTop = value; }; }
            root.Navigate(typeof(ImagineItPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsStableDiffusionApp)
        {
            root.Navigate(typeof(StableDiffusionPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsSoftDeckApp)
        {
            root.Navigate(typeof(SoftDeckPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsConvertCaseApp)
        {
            // Always-on-top is forced on here and does not follow WindowAlwaysOnTop; the
            // subtitle-generator callbacks let the page turn it off.
            WindowManager.Get(this).IsAlwaysOnTop = true;
            SubtitleGeneratorViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            SubtitleGeneratorViewModel.AlwaysOnTopSetCallback = value => { WindowManager.Get(this).IsAlwaysOnTop = value; };

            root.Navigate(typeof(ConvertCasePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsBase64DecodeEncodeApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(Base64DecodeEncodePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsDownloadStationForSynologyApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(DownloadStationForSynologyPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsMagnetIOApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(MagnetIOPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsPhotoMakerAIApp)
        {
            root.Navigate(typeof(PhotoMakerPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsMegaZoomApp)
        {
            root.Navigate(typeof(MegaZoomPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsPixelPioneerApp)
        {
            root.Navigate(typeof(ImageUpscalerPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIVideoUpscalerApp)
        {
            // The combined photo/video variant opens on a selection page. NavigateRootCallback
            // then clears the back stack so Back cannot return to the selector, navigates root to
            // the chosen page and raises NavigateRootChanged.
            if (AppGlobalSettings.IsAIPhotoVideoUpscalerApp)
            {
                NavigateRootCallback = (t) =>
                {
                    root.BackStack.Clear();
                    root.Navigate(t, null, new SuppressNavigationTransitionInfo());

                    NavigateRootChanged?.Invoke(t, EventArgs.Empty);
                };
                root.Navigate(typeof(AppSelectionPage), null, new SuppressNavigationTransitionInfo());
            }
            else
            {
                root.Navigate(typeof(VideoUpscalerPage), null, new SuppressNavigationTransitionInfo());
            }
        }
        else if (AppGlobalSettings.IsAIFaceCloneApp)
        {
            root.Navigate(typeof(FaceClonePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsBatchPhotoColorizerApp)
        {
            root.Navigate(typeof(BatchPhotoPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsBatchPhotoFaceChangerApp)
        {
            root.Navigate(typeof(BatchPhotoFacePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsFaceSwapStudioApp)
        {
            root.Navigate(typeof(FaceSwapPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsFaceFusionApp)
        {
            root.Navigate(typeof(FaceFusionPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsVideoMakerApp)
        {
            root.Navigate(typeof(VideoMakerPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsSubtitleTranslatorApp)
        {
            root.Navigate(typeof(TranslatePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsCodeLlamaApp)
        {
            root.Navigate(typeof(Llama2ChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsScorpioMediaServerApp)
        {
            root.Navigate(typeof(ShellMainPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsMistral7BApp || AppGlobalSettings.IsGemma7BChatApp)
        {
            root.Navigate(typeof(Llama2ChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsTTSApp || AppGlobalSettings.IsFasterSpeechStudioApp)
        {
            root.Navigate(typeof(TTSShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsHeicStudioApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(HeicShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAacStudioApp || AppGlobalSettings.IsAppGeneratorApp || AppGlobalSettings.IsHevcStudioApp || AppGlobalSettings.IsImageConversionStudioApp || AppGlobalSettings.IsAIFormatConverterApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(HeicShellPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIOCRApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIOCRPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIImageQnAApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIImageQnAPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIFFmpegApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIFFmpegPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIMediaToolkitApp)
        {
            var wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            wm.Height = 720;
            wm.Width = 1280;
            wm.MinHeight = 600;
            wm.MinWidth = 960;
            root.Navigate(typeof(AIMediaToolkitPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPowerShellApp)
        {
            {
                WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
                root.Navigate(typeof(AIPowerShellPage), null, new SuppressNavigationTransitionInfo());
            }
        }
        else if (AppGlobalSettings.IsAISSHApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(AISSHPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIAskTubeApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(AIAskTubePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPDFQnAApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIPDFQnAPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAITextTranslatorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AITextTranslatorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPDFGeneratorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIPDFGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIDOCXGeneratorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIDOCXGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIXLSXGeneratorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIXLSXGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPPTXGeneratorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIPPTXGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIDOCXQnAApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIDOCXQnAPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIXLSXQnAApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIXLSXQnAPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIPPTXQnAApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIPPTXQnAPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAICurrencyApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AICurrencyPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAICocktailsEssentialsApp)
        {
            var wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            wm.Height = 720;
            wm.Width = 1280;
            wm.MinHeight = 600;
            wm.MinWidth = 960;

            root.Navigate(typeof(AICocktailsEssentialsPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsUTCNowApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(UTCNowPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsTSQLFormatterApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(TSQLFormatterPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAssistantMaxApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AssistantMaxChatPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsSQLDatabaseExporterApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(SQLDatabaseExporterPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsEmailExporterApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(EmailExporterPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAISQLQueryBuilderApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AISQLQueryBuilderPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIVoiceCloneApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(VoiceClonePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsFasterTTSApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(FasterTTSPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsVoiceMakerApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(VoiceMakerPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsFasterWhisperApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(FasterWhisperPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsSRTGenApp)
        {
            {
                // SRTGen starts pinned on top, not resizable, and at most 720×360. The setter ties
                // resizing to pinning: unpinning makes the window resizable and raises the maximum
                // to 1080×540. Pinning again makes it non-resizable but leaves that larger maximum
                // in place.
                var twm = WindowManager.Get(this);
                twm.IsAlwaysOnTop = true;
                twm.IsResizable = false;
                twm.MaxHeight = 360;
                twm.MaxWidth = 720;
                SubtitleGeneratorViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
                SubtitleGeneratorViewModel.AlwaysOnTopSetCallback = value =>
                {
                    WindowManager.Get(this).IsAlwaysOnTop = value;
                    WindowManager.Get(this).IsResizable = !value;
                    if (WindowManager.Get(this).IsResizable)
                    {
                        twm.MaxHeight = 540;
                        twm.MaxWidth = 1080;
                    }
                };
            }

            root.Navigate(typeof(SubtitleGeneratorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsInstantMicToTextApp)
        {
            // Same pinning and resizing rules as SRTGen, but with a 960×360 starting maximum and a
            // 1440×540 maximum once unpinned.
            var twm = WindowManager.Get(this);
            twm.IsAlwaysOnTop = true;
            twm.IsResizable = false;
            twm.MaxHeight = 360;
            twm.MaxWidth = 960;
            LiveHomePageViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            LiveHomePageViewModel.AlwaysOnTopSetCallback = value =>
            {
                WindowManager.Get(this).IsAlwaysOnTop = value;
                WindowManager.Get(this).IsResizable = !value;
                if (WindowManager.Get(this).IsResizable)
                {
                    twm.MaxHeight = 540;
                    twm.MaxWidth = 1440;
                }
            };

            root.Navigate(typeof(LiveHomePage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIVideoCreatorApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            root.Navigate(typeof(AIVideoCreatorPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIVideoFrameRateEnhancherApp)
        {
            // Opens at 1280×720 with a 960×600 minimum and always-on-top taken from settings.
            var wm = WindowManager.Get(this);
            wm.IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;
            wm.Height = 720;
            wm.Width = 1280;
            wm.MinHeight = 600;
            wm.MinWidth = 960;

            root.Navigate(typeof(AIVideoFrameRateEnhancherPage), null, new SuppressNavigationTransitionInfo());
        }
        else if (AppGlobalSettings.IsAIVoiceTypingApp)
        {
            WindowManager.Get(this).IsAlwaysOnTop = AppGlobalSettings.WindowAlwaysOnTop;

            root.Navigate(typeof(AIVoiceTypingPage), null, new SuppressNavigationTransitionInfo());
        }
        else
        {
            // The fallback (the WhisperUI and TranscribeProApp shells) sets no size or pinning at
            // startup. It only wires the callbacks, which allow up to 1440×540 whenever the window
            // is unpinned.
            LiveHomePageViewModel.AlwaysOnTopGetCallback = () => WindowManager.Get(this).IsAlwaysOnTop;
            LiveHomePageViewModel.AlwaysOnTopSetCallback = value =>
            {
                WindowManager.Get(this).IsAlwaysOnTop = value;
                WindowManager.Get(this).IsResizable = !value;
                if (WindowManager.Get(this).IsResizable)
                {
                    WindowManager wc = WindowManager.Get(this);
                    wc.MaxHeight = 540;
                    wc.MaxWidth = 1440;
                }
            };

            // TranscribeProApp gets its own shell page; every other variant that reaches this
            // branch gets ShellPage.
            Type na = AppGlobalSettings.IsTranscribeProApp ? typeof(ShellPSPage) : typeof(ShellPage);

            root.Navigate(na, null, new SuppressNavigationTransitionInfo());
        }
    }
}
