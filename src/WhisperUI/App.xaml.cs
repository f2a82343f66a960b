/*
 * Sets up the application once at startup: the constructor starts the IOC container, configures
 * FFmpeg logging and the shared toolkit initializers, then registers the callbacks that the
 * ParallaxGalleryControl library calls for fonts, brushes, images, icons, text and UI elements. It
 * then fixes the app theme from stored settings and routes unhandled errors to the container's
 * ICustomEvent tracker. OnLaunched creates the single main window, publishes it through the static
 * MainWindow field, and turns closing into hiding while HandleClosedEvents is true.
 */
using dalnefen.Toolkit14;
using FFmpegInteropX;
using H.NotifyIcon;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FontFamily = Microsoft.UI.Xaml.Media.FontFamily;

namespace WhisperUI
{
    public partial class App : Application, ILogProvider
    {
        /// <summary>
        /// Static handle to the same window held in m_window, so other code can reach it without an
        /// App instance; it is null until OnLaunched runs.
        /// </summary>
        public static Window MainWindow;


        private Window m_window;
        /// <summary>
        /// While true, closing the main window only hides it; set it to false to let a close
        /// actually end the window.
        /// </summary>
        public static bool HandleClosedEvents { get; set; } = true;

        public void Log(LogLevel level, string message)
        {

        }

        public App()
        {
            // The container must exist before anything below runs, because later callbacks resolve
            // services from IOC.Container and RunAtUI forwards to it.
            IOC.Initialize();
            this.InitializeComponent();

            try
            {
                FFmpegInteropLogging.SetLogLevel(LogLevel.Info);
                FFmpegInteropLogging.SetLogProvider(this);
            }
            catch (Exception ex)
            {
            }

            // The second argument is true only when AppGlobalSettings.InstalledID has no items.
            RuntimeService.Init(null, AppGlobalSettings.InstalledID.IsEmptyItems());

            FuncConverterX.InitConverter(() =>
            {
                return Visibility.Collapsed;
            }, () =>
            {
                return Visibility.Visible;
            });

            dalnefen.Toolkit14.Initializer.RunAtUI = e =>
            {
                IOC.RunAtUI(e);
            };

            ConstantValues.InitNativeHandler();

            ParallaxGalleryControl.FuncConverterX.InitConverter();
            ParallaxGalleryControl.Initializer.Run(option =>
            {
                // The element name picks the styling: "UserControlCell" gets size 28, any other
                // name size 18, both semibold. Elements that are not UserControls are left
                // unchanged.
                option.UIElementPassthrough = (name, ele, state) =>
                {
                    if (name == "UserControlCell")
                    {
                        if (ele is UserControl param)
                        {
                            param.FontSize = 28;
                            param.FontWeight = Microsoft.UI.Text.FontWeights.SemiBold;
                        }
                    }
                    else
                    {
                        if (ele is UserControl uc)
                        {
                            uc.FontSize = 18;
                            uc.FontWeight = Microsoft.UI.Text.FontWeights.SemiBold;
                        }
                    }
                };

                option.BitmapImageRequester = uri =>
                {
                    // The uri is used as a key into the runtime config values. A missing config or
                    // key gives null, and the method returns no image.
                    var imgBase64 = RuntimeService.RuntimeConfigs?.TryGetValue(uri);
                    if (imgBase64 != null)
                    {
                        var img = new BitmapImage();
                        var ir = new MemoryStream(imgBase64.FromBase64ToBytes()).AsRandomAccessStream();
                        // The call is not awaited, so the BitmapImage is returned before its
                        // pixels load and fills in once decoding finishes.
                        img.SetSourceAsync(ir);
                        return img;
                    }
                    return null;
                };

                option.FontFamilyRequester = uri =>
                {
                    // The uri is ignored, so every request gets the same app resource, or null if
                    // that resource is not a FontFamily.
                    return base.Resources["SymbolThemeFontFamily"] as FontFamily;
                };

                option.DefaultSettingsAccessor = new InAppDefaultSettingAccessor();

                option.BrushRequester = (brushName) =>
                {
                    Brush res = null;
                    if (brushName.IsNotEmptyItems())
                    {
                        // Only names starting with "ForegroundIcon_" are checked, and only the
                        // text after the last underscore counts. For example,
                        // "ForegroundIcon_heart.fill" splits into "ForegroundIcon" and
                        // "heart.fill" and yields a red brush. Every other name falls through and
                        // returns null.
                        switch (brushName.ToString())
                        {
                            case var v when v.StartsWith("ForegroundIcon_"):

                                var splitMaps = v.Split('_');
                                var lastV = splitMaps.LastOrDefault();
                                switch (lastV)
                                {
                                    case "heart.fill":
                                        return new SolidColorBrush(Colors.Red);
                                };
                                break;
                        }
                    }
                    return res;
                };

                option.Translator = (txt) =>
                {
                    // Null text is passed back as null without calling Translate.
                    if (txt == null) return null;
                    return txt.Translate();
                };

                option.NativeHandlerExecutor = (a, b) =>
                {
                    // Forwards both arguments to the shared settings helper, with null as the
                    // third argument.
                    return SettingsUIHelper.NativeHandlerExecutor(a, b, null);
                };

                option.UIElementGettr = (RuntimeObj) =>
                {
                    // Two keys build a symbol FontIcon whose colour follows the menu item's
                    // Selected state: black when selected, white otherwise. All other keys fall
                    // through to creating an element by the DefaultValue name.
                    switch (RuntimeObj.Key)
                    {
                        case "IXREVIK_UIElement_Settings":
                            {
                                var fi = new FontIcon
                                {
                                    Glyph = dalnefen.Toolkit.Extension.ToUnicode("F8B0"),
                                    FontFamily = GlobalApp.SymbolFontFamily,
                                    FontWeight = Microsoft.UI.Text.FontWeights.ExtraBold,
                                    FontSize = 26
                                };
                                var isSelected = false;
                                if (RuntimeObj.RuntimeObj is MenuItem mi)
                                {
                                    isSelected = mi.Selected;
                                    // Any property change on the menu item recomputes the colour,
                                    // so the icon stays in sync when the selection changes later.
                                    mi.PropertyChanged += (a, b) =>
                                    {
                                        fi.Foreground = new SolidColorBrush(mi.Selected ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                                    };
                                }
                                // Sets the starting colour; when RuntimeObj is not a MenuItem, the
                                // icon stays white.
                                fi.Foreground = new SolidColorBrush(isSelected ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                                return fi;
                            }
                        case "IXREVIK_UIElement_Status":
                            {
                                var fi = new FontIcon
                                {
                                    Glyph = dalnefen.Toolkit.Extension.ToUnicode("E946"),
                                    FontFamily = GlobalApp.SymbolFontFamily,
                                    FontWeight = Microsoft.UI.Text.FontWeights.ExtraBold,
                                    FontSize = 26
                                };
                                var isSelected = false;
                                if (RuntimeObj.RuntimeObj is MenuItem mi)
                                {
                                    isSelected = mi.Selected;
                                    mi.PropertyChanged += (a, b) =>
                                    {
                                        fi.Foreground = new SolidColorBrush(mi.Selected ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                                    };
                                }
                                fi.Foreground = new SolidColorBrush(isSelected ? Microsoft.UI.Colors.Black : Microsoft.UI.Colors.White);
                                return fi;
                            }
                    }

                    // The lookup result is returned as is, including null when no element is
                    // created for that name.
                    UIElement uiEle = SystemHelper.GetInstanceByName(RuntimeObj.DefaultValue);
                    if (uiEle != null) return uiEle;

                    return null;
                };

                option.PageTransitionInfo = new Microsoft.UI.Xaml.Media.Animation.SlideNavigationTransitionInfo
                {
                    Effect = Microsoft.UI.Xaml.Media.Animation.SlideNavigationTransitionEffect.FromRight
                };

                // Indexer initializers assign in order, so a key listed twice, such as
                // "icloud.and.arrow.down", keeps its later value instead of throwing.
                option.IconMap = new Dictionary<string, string>
                {
                    ["gear"] = "F8B0",
                    ["plus.square.fill"] = "F8AA",
                    ["mail.stack"] = "E715",
                    ["faceid"] = "EB68",
                    ["icloud"] = "E753",
                    ["play.rectangle.fill"] = "EDB5",
                    ["textformat.alt"] = "ED1E",
                    ["icloud.and.arrow.down"] = "E826",
                    ["info.circle.fill"] = "E946",
                    ["icloud.and.arrow.down"] = "EBC3",
                    ["tv.fill"] = "E7F4",
                    ["lock.icloud.fill"] = "EE3F",
                    ["envelope.circle"] = "EA56",
                    ["doc.richtext"] = "F000",
                    ["rectangle.3.offgrid"] = "EC51",
                    ["envelope.fill"] = "E715",
                    ["hand.thumbsup.fill"] = "E8DF",
                    ["person.3.fill"] = "E716",
                    ["gamecontroller"] = "E7FC",
                    ["keyboard"] = "EC31",
                    ["increase.indent"] = "E7BC",
                    ["paintbrush.fill"] = "E790",
                    ["heart.fill"] = "EB52",
                };

                // Names are turned into glyph codes by IOSHelper, not by the IconMap table above.
                option.IconMapGettr = (SFSymbols) =>
                {
                    return IOSHelper.GetSegoeMDL2Code(SFSymbols);
                };

            });

            // Theme is forced only when adaptive theme is off. If both dark and light flags are
            // set, light wins because it is assigned last. RequestedTheme must be set here in the
            // constructor, since WinUI rejects changing it after launch.
            if (AppGlobalSettings.AdaptiveTheme == false)
            {
                if (AppGlobalSettings.UseDarkTheme)
                {
                    this.RequestedTheme = ApplicationTheme.Dark;
                }

                if (AppGlobalSettings.UseLightTheme)
                {
                    this.RequestedTheme = ApplicationTheme.Light;
                }
            }

            this.UnhandledException += (sender, e) =>
            {
                IOC.Container.GetInstance<ICustomEvent>().TrackError(e.Exception);
                // Marking the error handled keeps the app running after it is tracked.
                e.Handled = true;
            };
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                // Task exceptions are only tracked and are not marked observed.
                IOC.Container.GetInstance<ICustomEvent>().TrackError(e.Exception);
            };
        }

        protected override void OnLaunched(Microsoft.UI.Xaml.LaunchActivatedEventArgs args)
        {
            // Assigns the same new instance to both the static field and the instance field.
            MainWindow = m_window = new MainWindow();
            m_window.Closed += (a, b) =>
            {
                if (HandleClosedEvents)
                {
                    // Cancelling the close and hiding the window keeps the window object alive for
                    // later reuse.
                    b.Handled = true;
                    MainWindow.Hide(true);
                }
            };
            m_window.Activate();
        }
    }
}
