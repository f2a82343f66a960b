/*
 * Hosts a settings group inside two navigation frames and builds a header bar from the group's
 * extension settings: left bar buttons, a centered title view, more, close and save buttons on the
 * right, and an optional search bar. User actions are passed to the delegates on
 * Initializer.CurrentOption, mostly NativeHandlerExecutor, and results can lead to further
 * navigation. NavToGroup wraps a group in a NavPack and shows a grid or list page in rootFrame, or
 * a list page in rootFrame2 when EnabledRightPane is set. Item selections on those pages return
 * through Nsv_ItemSelected. Back steps use a one-time callback first, then rootFrame2, then
 * rootFrame, and StartAnimator with SB_Completed can run a rootFrame step between a slide-out and
 * a slide-in storyboard.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp.PixelFormats;
using System;
using System.ComponentModel;
using System.Linq;
using static System.SystemExtension;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using WinUIEx;
using static dalnefen.Toolkit14.SetttingsGroup;

// The User Control item template is documented at https://go.microsoft.com/fwlink/?LinkId=234236

namespace ParallaxGalleryControl
{
    public sealed partial class SettingsUINavigationController : UserControl, IHasSetttingsGroup, IReloadData
    {
        public static bool AutoFocus;
        /// <summary>
        /// Copied into each NavPack; in Loaded, values below 2 also make the header take its
        /// background from PageBrush and follow BrushChanged.
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// Pass-through to pane2's margin; there is no backing field, so the value lives only on
        /// the element.
        /// </summary>
        public Thickness Pane2Margin { get => pane2.Margin; set => pane2.Margin = value; }
        public Action<SetttingsGroup> GroupCallback { get; set; }
        /// <summary>
        /// Awaited by ReloadDataAsync after the group's own ReloadCallbackAsync and before the
        /// frame pages reload; its returned group is not used there.
        /// </summary>
        public Func<SetttingsGroup, Task<SetttingsGroup>> ReloadCallback { get; set; }
        /// <summary>
        /// Set by the constructor and by UpdateGroupData, and exposed read-only through Group.
        /// </summary>
        SetttingsGroup _group;
        public SetttingsGroup Group => _group;

        /// <summary>
        /// Set only when Extension.Droid.CanBack is "True"; GoBack and GoBackToRoot invoke it once
        /// and then clear it, so it takes precedence over frame history for the first back step
        /// only.
        /// </summary>
        Action _oneTimeGobackCallback = null;
        /// <summary>
        /// Kept so the previous handler can be detached before a new one is attached, leaving
        /// savebtn with at most one SaveNewServer handler however often a page reports its group.
        /// </summary>
        RoutedEventHandler _saveNewServerHandler = null;

        /// <summary>
        /// Replaces only the stored group and does not navigate; ReloadDataAsync is what pushes
        /// Group into the pages.
        /// </summary>
        public void UpdateGroupData(SetttingsGroup group)
        {
            _group = group;
        }

        /// <summary>
        /// Raised only for CanGoback, after every Navigated, NavigationFailed and NavigationStopped
        /// event of either frame.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<SettingsEntrySelectEventArgs> ItemSelected;

        /// <summary>
        /// Records that CanGoback forced a collapsed header visible, so the getter collapses it
        /// again only in that case; a header shown by the constructor for bar settings starts
        /// visible and is left alone.
        /// </summary>
        bool _wasHiddenHeader = false;

        public bool CanGoback
        {
            get
            {
                // Back is possible when a one-time callback is pending or either frame has
                // history.
                var base1 = _oneTimeGobackCallback != null || rootFrame.CanGoBack || rootFrame2.CanGoBack;

                // Reading this property changes header visibility. Example: the header starts
                // collapsed, a deeper page is navigated to, and the next read shows it and sets
                // the flag; after going back to the root, the next read collapses it again.
                if (base1 && header.Visibility == Visibility.Collapsed)
                {
                    _wasHiddenHeader = true;
                    header.Visibility = Visibility.Visible;
                }
                if (_wasHiddenHeader && !base1 && header.Visibility == Visibility.Visible)
                {
                    header.Visibility = Visibility.Collapsed;
                }

                return base1;
            }
        }

        void RaiseChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// InitializeComponent must run before any named element is touched, and the frame handlers
        /// are attached before the final NavToGroup, so the first navigation already raises
        /// EndNavigate and PropertyChanged.
        /// </summary>
        public SettingsUINavigationController(SetttingsGroup group)
        {
            _group = group;
            this.InitializeComponent();
            // Extension flags are compared as the exact string "True", so "true" or a missing
            // value leaves the one-time callback unset.
            if (group.Extension?.Droid?.CanBack == "True") 
            {
                _oneTimeGobackCallback = () => group.Extension?.Droid?.GoBackCallback?.Invoke();
            }

            // Each rootFrame navigation hides the save button first; it becomes visible again only
            // if the new page reports a group whose RightBarSettings contain a NativeHandler entry
            // with DefaultValue "SaveNewServer".
            rootFrame.Navigated += (a, b) =>
            {
                savebtn.Visibility = Visibility.Collapsed;
                if (b.Content is IHasSetttingsGroup tv)
                {
                    // The page reports its group through GroupCallback, so the save button follows
                    // the page's group rather than the controller's.
                    tv.GroupCallback = (g) =>
                    {
                        if (g.Extension?.iOS?.RightBarSettings != null)
                        {
                            foreach (var item in g.Extension?.iOS?.RightBarSettings)
                            {
                                if (item.Type == "NativeHandler" && item.DefaultValue == "SaveNewServer")
                                {
                                    savebtn.Visibility = Visibility.Visible;
                                    if (_saveNewServerHandler != null)
                                        savebtn.Click -= _saveNewServerHandler;
                                    // The click runs the "SaveNewServer" handler with the group
                                    // captured by the constructor and a synthesized item; the busy
                                    // ring is reachable through Indicator.
                                    _saveNewServerHandler = async (c, d) =>
                                    {
                                        var res = await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("SaveNewServer", new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = new SetttingsGroup.Item() { Type = "NativeHandler", DefaultValue = "SaveNewServer" }, Indicator = GetIndicator });
                                        // Only a result with DismissViewController set leads to a
                                        // second call, "ClosePane", which carries no group.
                                        if (res is { DismissViewController: true })
                                        {
                                            await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("ClosePane", new SetttingsGroupEventArgs { UISource = this, SelectedItem = new SetttingsGroup.Item() { Type = "NativeHandler", DefaultValue = "ClosePane" } });
                                        } 
                                    };
                                    savebtn.Click += _saveNewServerHandler;
                                }
                            }
                        }
                    };
                }
                // EndNavigate fires after GroupCallback has been assigned, so listeners see the
                // new page already wired.
                EndNavigate?.Invoke(this, EventArgs.Empty);
                RaiseChanged(nameof(CanGoback));
            };
            // Failed or stopped navigations only re-raise CanGoback; EndNavigate is not fired for
            // them.
            rootFrame.NavigationFailed += (a, b) =>
            {
                RaiseChanged(nameof(CanGoback));
            };
            rootFrame.NavigationStopped += (a, b) =>
            {
                RaiseChanged(nameof(CanGoback));
            };
            rootFrame.Navigating += (a, b) =>
            {
                StartNavigate?.Invoke(this, EventArgs.Empty);
            };

            // Pages in rootFrame2 get no GroupCallback, so the save button is driven by rootFrame
            // pages only.
            rootFrame2.Navigated += (a, b) =>
            {
                EndNavigate?.Invoke(this, EventArgs.Empty);
                RaiseChanged(nameof(CanGoback));
            };
            rootFrame2.NavigationFailed += (a, b) =>
            {
                RaiseChanged(nameof(CanGoback));
            };
            rootFrame2.NavigationStopped += (a, b) =>
            {
                RaiseChanged(nameof(CanGoback));
            };
            rootFrame2.Navigating += (a, b) =>
            {
                StartNavigate?.Invoke(this, EventArgs.Empty);
            };

            // The search bar appears only when UseSearchBar is "True"; the placeholder is
            // translated, and event handlers are attached only when SearchBarNativeHandler is
            // non-empty.
            if (group.Extension?.iOS?.UseSearchBar == "True")
            {
                searchBar.Visibility = Visibility.Visible;
                var phh = group.Extension?.iOS?.SearchBarPlaceHolder;
                if (phh != null)
                    searchBar.PlaceholderText = phh.Translate();
                string searchHandler = group.Extension?.iOS?.SearchBarNativeHandler;
                if (searchHandler != null && searchHandler.IsNotEmptyItems())
                {
                    // QuerySubmitted, TextChanged and SuggestionChosen all call the same handler
                    // name, told apart by SelectedItem.Type; the first two pass the current text
                    // as Payload, the last passes the chosen suggestion.
                    searchBar.QuerySubmitted += async (a, b) =>
                     {
                         await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(searchHandler, new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = new SetttingsGroup.Item() { Type = "QuerySubmitted" }, Payload = searchBar.Text, Indicator = GetIndicator });

                     };
                    searchBar.TextChanged += async (a, b) =>
                    {       
                         var ret= await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(searchHandler, new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = new SetttingsGroup.Item() { Type = "TextChanged" }, Payload = searchBar.Text, Indicator = GetIndicator });
                        // Suggestions are cleared before the result is applied. Example: a result
                        // whose Settings have DefaultValues "a" and "b" shows those two; a null or
                        // empty result leaves the list empty.
                        searchBar.ItemsSource = null;
                        var completions = (ret?.Settings?.Select(c => c.DefaultValue)?.ToArray());
                        if (completions != null && completions.IsNotEmptyItems())
                        {
                            searchBar.ItemsSource = completions;
                        }
                    };
                    searchBar.SuggestionChosen += async (a, b) =>
                    {
                        await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(searchHandler, new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = new SetttingsGroup.Item() { Type = "SuggestionChosen" }, Payload = b.SelectedItem, Indicator = GetIndicator });
                    };

                   // The host receives the search bar only after the handlers are attached, under
                   // the key "SettingsUINavigationController_SearchBar".
                   Initializer.CurrentOption.UIElementPassthrough?.Invoke("SettingsUINavigationController_SearchBar", searchBar, new SetttingsGroupEventArgs { UISource = this, Group = group, Indicator = GetIndicator });
                }
            }

            // The gradient brush from resources is stored in header.Tag before the header is
            // handed to UIElementPassthrough, so the host can use it there.
            header.Tag = this.Resources["BlackToGrayGradientBrush"];
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("SettingsUINavigationController_Header", header, new SetttingsGroupEventArgs { UISource = this, Group = group, Indicator = GetIndicator });
            // Each left bar entry becomes a transparent button holding either a font icon, when
            // IconFallback is "Add", with its family from FontFamilyRequester, or the entry's
            // translated text.
            if (group.Extension?.iOS?.LeftBarSettings != null)
            {
                header.Visibility = Visibility.Visible;
                foreach (var item in group.Extension?.iOS?.LeftBarSettings)
                {
                    var userinterface = new Button();
                    userinterface.Background = new SolidColorBrush(Colors.Transparent);
                    if (item.Extension?.iOS?.IconFallback == "Add")
                    {
                        var fontIcon = new FontIcon
                        {
                            Glyph = "E710".ToUnicode(),
                        };
                        if (fontIcon != null)
                        {
                            fontIcon.FontFamily = Initializer.CurrentOption.FontFamilyRequester?.Invoke(item) as FontFamily;
                            userinterface.Content = fontIcon;
                        }

                    }
                    else 
                    {
                        userinterface.Content = item.Translate();
                    }
               
                    // Only NativeHandler entries respond to clicks; the handler name is the
                    // entry's DefaultValue, and a result carrying NewPage is navigated to.
                    if (item.Type == "NativeHandler")
                    {
                        userinterface.Click += async (a, b) => {
                            var res = await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(item.DefaultValue, new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = item, Indicator = GetIndicator });
                            if (res?.NewPage != null)
                            {
                                NavToGroup(res.NewPage);
                            }
                        };
                    }
                    leftMenu.Children.Add(userinterface);
                }
            }

            // A non-empty TitleView string is turned into an element by UIElementGettr, which then
            // replaces whatever titleCenter held.
            var titleViewText = group.Extension?.iOS?.TitleView;
            if (titleViewText != null && titleViewText.IsNotEmptyItems())
            {
                header.Visibility = Visibility.Visible;

                var titlev = Initializer.CurrentOption.UIElementGettr(new SetttingsGroup.Item() { Type = "UIElement", DefaultValue = titleViewText });
                if (titlev != null)
                {
                    // Runs when a NativeHandlerEventHub raises ReloadNeed: it reapplies
                    // TitleViewArgs as JSON to the title element and reloads, with the reload
                    // limited to once per second under its own key.
                    async void NativeHandlerEventHub_titlev_Tapped(object c, NativeHandlerInvokeResult d)
                    {
                        var jobj = group.Extension?.iOS?.TitleViewArgs;
                        if (jobj != null && titlev is IStatusUpdatable updata)
                        {
                            updata.Apply(jobj.ToJSONString());
                        }
                        if (RateLimitor.CanEnter("NativeHandlerEventHub_titlev.Tapped", TimeSpan.FromSeconds(1)))
                            await ReloadDataAsync();
                    }

                    // The initial state is applied before the element is added to titleCenter.
                    var titleArgs = group.Extension?.iOS?.TitleViewArgs;
                    if (titleArgs != null && titlev is IStatusUpdatable statusUpdatable)
                    {
                        statusUpdatable.Apply(titleArgs.ToJSONString());
                    }

                    titleCenter.Children.Clear();
                    titleCenter.Children.Add(titlev);
                    // Taps are wired only when the first CenterBarSettings entry has a non-empty
                    // DefaultValue, which becomes the handler name.
                    var invokecmd = group.Extension?.iOS?.CenterBarSettings?.FirstOrDefault()?.DefaultValue;
                    if (invokecmd != null && invokecmd.IsNotEmptyItems())
                    {
                        titlev.Tapped += async (a, b) =>
                        {
                            // Taps within one second of the last accepted one are ignored.
                            if (RateLimitor.CanEnter("titlev", TimeSpan.FromSeconds(1)))
                            {
                                // Unlike the other calls, this one passes the Group property, the
                                // tap arguments as Payload and no Indicator.
                                var res = await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(invokecmd, new SetttingsGroupEventArgs { UISource = this, Group = Group, SelectedItem = group.Extension?.iOS?.CenterBarSettings?.FirstOrDefault(), Payload = b });
                                // If the result carries an event hub, the title's ReloadNeed
                                // handler is subscribed to it for later refreshes.
                                if (res?.Events is NativeHandlerEventHub nativeHandlerEventHub)
                                {
                                    nativeHandlerEventHub.ReloadNeed += NativeHandlerEventHub_titlev_Tapped;
                                }
                            }
                        };
                    }
                }
            }

            // Right bar entries can show the more button (NativeHandler entries with Values) and
            // the close button (NativeHandler with DefaultValue "ClosePane").
            if (group.Extension?.iOS?.RightBarSettings != null)
            {
                header.Visibility = Visibility.Visible;
                foreach (var item in group.Extension?.iOS?.RightBarSettings)
                {
                    if (item.Type == "NativeHandler" && item.Values.IsNotEmptyItems())
                    {
                        morebtn.Visibility = Visibility.Visible;
                        morebtn.Click += async (a, b) => {
                            // The host first gets a chance to show its own menu via
                            // "ContextMenuExtended" anchored on morebtn; a result with OK set
                            // means it did, and the built-in menu is skipped.
                            var res = await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("ContextMenuExtended", new SetttingsGroupEventArgs { UISource = morebtn, SelectedItem = item, Group = Group, Indicator = GetIndicator });
                            if (res is { OK: true }) return;
                            // Otherwise a menu is built from the Values whose DefaultValue is
                            // non-empty, labelled by translation (null becomes an empty label) and
                            // anchored on morebtn; choosing an entry keyed "IXREVIK_Code_Select"
                            // switches the pages to edit mode, and any other entry runs the
                            // handler named by its DefaultValue.
                            ExtInternal.BuildMenu(item.Values.Where(c => c.DefaultValue.IsNotEmptyItems()).ToArray(),
                                             async c =>
                                             {
                                                 if (c.Key == "IXREVIK_Code_Select")
                                                 {
                                                     await this.EditModeAsync();
                                                 }
                                                 else
                                                 {
                                                     await Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(c.DefaultValue, new SetttingsGroupEventArgs { UISource = this, Group = group, SelectedItem = c, Indicator = GetIndicator });
                                                 }
                                             }, c => c.Translate() ?? "",
                            morebtn);


                        };
                    }

                    if (item.Type == "NativeHandler" && item.DefaultValue == "ClosePane")
                    {
                        closebtn.Visibility = Visibility.Visible;
                        closebtn.Click += (a, b) =>
                        {
                            // The ClosePane call is started without being awaited.
                            Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("ClosePane", new SetttingsGroupEventArgs { UISource = this, Group = group,SelectedItem = new Item { Type = "NativeHandler", DefaultValue="ClosePane" }, Indicator = GetIndicator });
                        };
                    }
                }
            }

            // Loaded and Unloaded add and remove the BrushChanged subscription.
            this.Loaded += SettingsUINavigationController_Loaded;
            this.Unloaded += SettingsUINavigationController_Unloaded;

            // When the NavOnLoad flag parses as true, the first navigation waits for Loaded; a
            // missing, unparsable or false value navigates right away. Example: "True" defers,
            // "yes" navigates now.
            var f = this.Group.RuntimeFlags.TryGetValue("NavOnLoad");
            if (!(f != null && bool.TryParse(f, out bool b) && b))
            {
                this.NavToGroup(_group);
            }

        }

        /// <summary>
        /// Mirrors the subscription made in Loaded so the event hub drops this handler once the
        /// control leaves the tree.
        /// </summary>
        void SettingsUINavigationController_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Initializer.CurrentOption.EventHub != null)
                Initializer.CurrentOption.EventHub.BrushChanged -= EventHub_BrushChanged;
        }

        /// <summary>
        /// Re-reads the brush on each change; with no PageBrush delegate the background becomes
        /// null.
        /// </summary>
        void EventHub_BrushChanged(object sender, EventArgs e)
        {
            header.Background = Initializer.CurrentOption.PageBrush?.Invoke();
        }

        /// <summary>
        /// Loaded fires each time the control enters the visual tree, so a NavOnLoad group is
        /// navigated to again and BrushChanged resubscribed after an earlier Unloaded removed it.
        /// </summary>
        private void SettingsUINavigationController_Loaded(object sender, RoutedEventArgs e)
        {
            var f = this.Group.RuntimeFlags.TryGetValue("NavOnLoad");
            if (f != null && bool.TryParse(f, out bool b) && b)
            {
                    this.NavToGroup(_group);
            }

            if (Version < 2)
            {
                if (Initializer.CurrentOption.PageBrush != null)
                {
                    header.Background = Initializer.CurrentOption.PageBrush?.Invoke();
                }
                if (Initializer.CurrentOption.EventHub != null)
                {
                    Initializer.CurrentOption.EventHub.BrushChanged += EventHub_BrushChanged;
                }
            }
        }

        /// <summary>
        /// Sends list pages, but not grid pages, to rootFrame2.
        /// </summary>
        public bool EnabledRightPane { get; set; }

        /// <summary>
        /// Pass-throughs to the pane column widths; both getters and setters act on the elements
        /// directly.
        /// </summary>
        public GridLength LeftPaneWidth { get => leftPane.Width; set => leftPane.Width = value; }
        public GridLength RightPaneWidth { get => rightPane.Width; set => rightPane.Width = value; }

        /// <summary>
        /// A null group is ignored, which also covers a runtime config executor returning nothing.
        /// </summary>
        public void NavToGroup(SetttingsGroup group)
        {
            if (group == null)
                return;
            // The pack hands the page the Version and group; its Callback subscribes the page's
            // ItemSelected to Nsv_ItemSelected, and RenderedControl forwards focusable controls to
            // GotFocusableControl.
            var pack = new NavPack
            {
                Version = Version,
                Param = group,
                Callback = (nsv) =>
                {
                    nsv.ItemSelected += Nsv_ItemSelected;
                },
                RenderedControl = c => GotFocusableControl?.Invoke(c, EventArgs.Empty),
            };

            // Grid groups always go to rootFrame regardless of EnabledRightPane; with the
            // SlideFrameTransition flag the navigation runs only after the slide-out finishes.
            if (group.UseGrid == "True")
            {
                if (Initializer.CurrentOption.RuntimeFlags.IsRuntimeFlagOn("SlideFrameTransition"))
                    this.StartAnimator(rootFrame, new Action(() =>
                    {
                        rootFrame.Navigate(typeof(SettingsGridViewController), pack);
                    }), false);
                else
                    rootFrame.Navigate(typeof(SettingsGridViewController), pack, Initializer.CurrentOption?.PageTransitionInfo ?? new SlideNavigationTransitionInfo());
                return;
            }

            // With IsSkiaMacOSApp set, the pack is also stored in
            // SettingsViewController.OneOffPayload before navigating.
            if (WhisperUI.AppGlobalSettings.IsSkiaMacOSApp)
                SettingsViewController.OneOffPayload = pack;

            // Right pane navigation uses the page transition and never the slide animator.
            if (EnabledRightPane)
            {
                rootFrame2.Navigate(typeof(SettingsViewController), pack, Initializer.CurrentOption?.PageTransitionInfo ?? new SlideNavigationTransitionInfo());
            }
            else
            {
                if (Initializer.CurrentOption.RuntimeFlags.IsRuntimeFlagOn("SlideFrameTransition"))
                    this.StartAnimator(rootFrame, new Action(() =>
                    {
                        // The frame's own transition is suppressed because StartAnimator already
                        // slides the content out and in.
                        rootFrame.Navigate(typeof(SettingsViewController), pack, new SuppressNavigationTransitionInfo());
                    }), false);
                else
                    rootFrame.Navigate(typeof(SettingsViewController), pack, Initializer.CurrentOption?.PageTransitionInfo ?? new SlideNavigationTransitionInfo());
            }

        }

        /// <summary>
        /// Slide distance is the control's width. Example: with ActualWidth 800, a forward step
        /// slides out from 0 to -800 and in from 800 to 0; a reverse step slides out to 800 and in
        /// from -800.
        /// </summary>
        double ScreenWidth => ActualWidth;

        /// <summary>
        /// Holds the slide direction between StartAnimator and SB_Completed and is reset once the
        /// slide-in begins.
        /// </summary>
        bool _onetimeReserve = false;
        object _lockerStartAnimator = new object();
        /// <summary>
        /// Holds the element being animated between the two halves and is cleared at the end of
        /// SB_Completed.
        /// </summary>
        object SourceImageBorder;
        /// <summary>
        /// Only a Frame that already has content is animated; any other element, including the
        /// empty frame on the first navigation, runs the callback at once with no slide.
        /// </summary>
        public void StartAnimator(object element, Action completedCallback, bool reverse = false)
        {
            //actual transition methods
            SourceImageBorder = element;
            _onetimeReserve = reverse;

            if (SourceImageBorder is Frame r && r.Content != null)
            {
                r.RenderTransform = new CompositeTransform();
                slideSB.Stop();
                Storyboard.SetTarget(slideSBX, r.RenderTransform);
                Storyboard.SetTarget(opacitySBX, r);
                if (_onetimeReserve)
                {
                    slideSBXStart.Value = 0;
                    slideSBXEnd.Value = ScreenWidth;
                }
                else
                {
                    slideSBXStart.Value = 0;
                    slideSBXEnd.Value = -ScreenWidth;
                }
                // Completed is subscribed for each run and removed in SB_Completed, so each
                // slide-out invokes its callback once.
                slideSB.Completed += SB_Completed;
                _onetimeCallback = completedCallback;
                slideSB.Begin();
            }
            else
            {
                completedCallback?.Invoke();
            }
        }
        Action _onetimeCallback = null;
        /// <summary>
        /// The stored callback, normally the navigation, runs before the slide-in so the new
        /// content is what slides in; it is cleared afterwards.
        /// </summary>
        private void SB_Completed(object sender, object e)
        {
            slideSB.Completed -= SB_Completed;
            lock (_lockerStartAnimator)
            {
                _onetimeCallback?.Invoke();
                _onetimeCallback = null;
                if (SourceImageBorder is Frame r && r.Content != null)
                {
                    // The slide-in gets a new transform and its targets are set again before it
                    // starts.
                    r.RenderTransform = new CompositeTransform();
                    slideInSB.Stop();
                    Storyboard.SetTarget(slideInSBX, r.RenderTransform);
                    Storyboard.SetTarget(opacityInSBX, r);
                    if (_onetimeReserve)
                    {
                        slideInSBXStart.Value = -ScreenWidth;
                        slideInSBXEnd.Value = 0;
                    }
                    else
                    {
                        slideInSBXStart.Value = ScreenWidth;
                        slideInSBXEnd.Value = 0;
                    }
                    _onetimeReserve = false;
                    slideInSB.Begin();
                }
                SourceImageBorder = null;
            }
        }

        /// <summary>
        /// Treats the first item of the first section as a user selection; if there is none,
        /// SelectedItem is null and no action follows.
        /// </summary>
        public void GotoFirstGroup()
        {

            var evArgs = new SettingsEntrySelectEventArgs() { SelectedItem = _group.Settings?.FirstOrDefault()?.Items?.FirstOrDefault() };
            Nsv_ItemSelected(this, evArgs);
        }
     

        /// <summary>
        /// Selections are limited to one per 0.3 seconds. PageGroup items with a group navigate
        /// directly, items whose Type starts with RuntimeConfig navigate to the executor's returned
        /// group, and NativeHandler items run the handler named by DefaultValue.
        /// </summary>
        private async void Nsv_ItemSelected(object sender, SettingsEntrySelectEventArgs e)
        {
            if (!RateLimitor.CanEnter("Nsv_ItemSelected", TimeSpan.FromSeconds(0.3)))
            {
                return;
            }

            var item = e.SelectedItem;
            if (item != null)
            {
                if (item.Type == "PageGroup" && item.Group != null)
                {
                    NavToGroup(item.Group);
                }
                else if (item.Type.StartsWith("RuntimeConfig"))
                {

                    var res = await Initializer.CurrentOption.RuntimeConfigExecutor?.Invoke(new SetttingsGroupEventArgs { UISource = this, SelectedItem = item, Indicator = GetIndicator });
                    NavToGroup(res);
                }
                else if (item.Type.StartsWith("NativeHandler"))
                {
                    // The handler also receives the sender as Payload and the page's group and
                    // runtime settings; a null task means no executor, and nothing happens.
                    var task = Initializer.CurrentOption.NativeHandlerExecutor?.Invoke(item.DefaultValue, new SetttingsGroupEventArgs { UISource = this, SelectedItem = item, Payload = sender, Group = e.Group, Indicator = GetIndicator, RuntimeSettings = e.Group?.RuntimeSettings });
                    if (task != null)
                    {
                        var res = await task;
                        // NewPage takes precedence over GoBack when a result sets both.
                        if (res is { NewPage: { } })
                        {
                            NavToGroup(res.NewPage);
                        }
                        else if (res is { GoBack: true })
                        {
                            GoBack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new indicator whose start shows and activates theRing and whose stop
        /// hides it.
        /// </summary>
        public IIndicator GetIndicator => new RingIIndicator(() => { theRing.IsActive = true; theRing.Visibility = Visibility.Visible; }, () => { theRing.IsActive = false; theRing.Visibility = Visibility.Collapsed; });

        public Action CloseCallback { get; set; }
        public bool CloseCallbackOnLeft { get; set; }

        private void ContentDialog_ManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
        }


        private void Grid_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
        }

        private void Grid_PointerExited(object sender, PointerRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Undoes one step per pass in the same order as GoBack but with no animation; because each
        /// pass reads CanGoback, the header is collapsed at the end if it had been forced visible.
        /// </summary>
        public void GoBackToRoot()
        {
            while (CanGoback)
            {
                if (_oneTimeGobackCallback != null)
                {
                    _oneTimeGobackCallback?.Invoke();
                    _oneTimeGobackCallback = null;
                }
                else if (rootFrame2.CanGoBack)
                {
                    rootFrame2.GoBack();
                }
                else if (rootFrame.CanGoBack)
                {
                    rootFrame.GoBack();
                }
            }
        }

        /// <summary>
        /// Returns whether a step was taken. Only a rootFrame step is animated, in reverse
        /// direction, and the frame goes back after the slide-out.
        /// </summary>
        public bool GoBack()
        {
            if (_oneTimeGobackCallback != null)
            {
                _oneTimeGobackCallback?.Invoke();
                _oneTimeGobackCallback = null;
                return true;
            }
            else if (rootFrame2.CanGoBack)
            {
                rootFrame2.GoBack();
                return true;
            }
            else if (rootFrame.CanGoBack)
            {
                if (Initializer.CurrentOption.RuntimeFlags.IsRuntimeFlagOn("SlideFrameTransition"))
                    this.StartAnimator(rootFrame, new Action(() =>
                    {
                        rootFrame.GoBack();
                    }), true);
                else
                    rootFrame.GoBack();
                return true;
            }
            return false;
        }

        public EventHandler<ManipulationDeltaRoutedEventArgs> HeaderManipulationDelta;
        public EventHandler<PointerRoutedEventArgs> HeaderPointerEntered;
        public EventHandler<PointerRoutedEventArgs> HeaderPointerExited;
        /// <summary>
        /// StartNavigate fires on Navigating and EndNavigate on Navigated of either frame;
        /// GotFocusableControl fires when a page reports a rendered control through the NavPack.
        /// </summary>
        public EventHandler<EventArgs> StartNavigate;
        public EventHandler<EventArgs> EndNavigate;
        public EventHandler<EventArgs> GotFocusableControl;


        private void gobackbtn_Click(object sender, RoutedEventArgs e)
        {
            this.GoBack();
        }

        /// <summary>
        /// Order matters: the group refreshes itself first, then ReloadCallback runs, then each
        /// frame's current page receives Group and reloads; pages that are not IReloadData are
        /// skipped.
        /// </summary>
        public async Task ReloadDataAsync()
        {
            if (Group.ReloadCallbackAsync != null)
                await Group.ReloadCallbackAsync();
            if (ReloadCallback != null)
                await ReloadCallback(Group);
            if (rootFrame.Content is IReloadData gv)
            {
                gv.UpdateGroupData(Group);
                await gv.ReloadDataAsync();
            }
            if (rootFrame2.Content is IReloadData gv2)
            {
                gv2.UpdateGroupData(Group);
                await gv2.ReloadDataAsync();
            }
        }

        /// <summary>
        /// Forwards edit mode to whichever pages in the two frames support IReloadData, rootFrame
        /// first.
        /// </summary>
        public async Task EditModeAsync()
        {
            if (rootFrame.Content is IReloadData gv)
            {
                await gv.EditModeAsync();
            }
            if (rootFrame2.Content is IReloadData gv2)
            {
                await gv2.EditModeAsync();
            }
        }

        /// <summary>
        /// A right-tap on the header sends "RightTappedHeader" with the sender and event args,
        /// without awaiting; nothing is sent while Group is null.
        /// </summary>
        private void ContentControl_RightTapped(object sender, RightTappedRoutedEventArgs e)
        {
            if (Group != null)
                Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("RightTappedHeader", new SetttingsGroupEventArgs()
                {
                    UISource = sender,
                    Group = Group,
                    Payload = e,
                });
        }

        public void DismissViewController(bool v, object value)
        {
        }

        public void DismissViewControllerEX(bool v, object value)
        {

        }

        public void PresentViewController(SettingsUINavigationController settings, bool v, object value)
        {

        }

        public void PresentViewControllerEX(SettingsUINavigationController settings, bool v, object value)
        {

        }

        public void Page_ItemSelected(SettingsUINavigationController nav, SettingsEntrySelectEventArgs ob)
        {
        }


        public void PushViewController(SettingsViewController settingsViewController, bool v)
        {

        }


    }
}
