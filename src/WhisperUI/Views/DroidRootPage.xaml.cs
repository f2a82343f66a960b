/*
 * Builds the app's root page, a tab host with four tabs (Featured, Search, Favorites, SCORPIO+)
 * plus an overlay panel for pages pushed on top. Each tab gets its own Frame, and a tab's
 * PageParameter delegate builds that tab's settings group again each time its Frame navigates. The
 * page also sets global hooks on ConstantValues for alerts, favorite changes, profile creation and
 * login/logout. When the selected tab changes, a handler navigates that tab's Frame and points the
 * shared DroidRootPageNavigator at it. Pages pushed through that navigator go into a single
 * DroidFrameControl in popbody, which takes all further pushes until it is closed.
 */
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Graphics.DirectX;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.Windows.AppLifecycle;
using MoviesFinder;
using ParallaxGalleryControl;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.IMDb;
using dalnefen.Toolkit14;
using TabViewItem = ParallaxGalleryControl.TabViewItem;


namespace WhisperUI;

public sealed partial class DroidRootPage : Page, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed page.
    /// </summary>
    public static DroidRootPage Instance;

    /// <summary>
    /// Re-evaluated on every read, so it follows the current theme rather than the one at
    /// construction.
    /// </summary>
    public bool IsDark => XamarinExtension.IsDarkTheme();
    public UIElementCollection TheParent => rootPageGrid.Children;

    /// <summary>
    /// Filled in Init only when the debug navigation bar navUI2 is visible, with one entry per tab.
    /// </summary>
    public ObservableCollection<MenuItem> MenuItems =
        new ObservableCollection<MenuItem>();
    
    public DroidRootPage()
    {
        Instance = this;
        try
        {
            this.InitializeComponent();

        }
        catch (Exception ex)
        {
            
        }
        // Init must run after InitializeComponent because it uses the named elements tab, navUI2
        // and popbody.
        this.Init();

        this.Loaded += DroidRootPage_Loaded;
    }

    /// <summary>
    /// For side-mounted bars, a delegate is stored rather than a number, so
    /// XamarinExtension.LeftBarWidth reads tab.BarWidth at the time it is called.
    /// </summary>
    private void DroidRootPage_Loaded(object sender, RoutedEventArgs e)
    {
        if (tab.BarPosition == "Left" || tab.BarPosition == "Right")
        {
            XamarinExtension.LeftBarWidth = () => tab.BarWidth;
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void Init()
    {
        // Routes global alerts to a message dialog that shows the given text.
        ConstantValues.Alert = async m =>
        {
            var dialog = new Windows.UI.Popups.MessageDialog(m);
            await dialog.ShowAsync();
        };


        // On a favorites change, reloads the current network navigation controller only if it
        // implements IReloadData; otherwise nothing happens.
        ConstantValues.FavChanged += async (a, b) =>
        {
            if (ConstantValues.NetworkNavController is IReloadData reload)
            {
                await reload.ReloadDataAsync();
            }
            
        };

        #region Navigation

        if (!IsDark)
        {
            this.tab.BrickBrush = "#cccccc".ToBrush();
            this.tab.BedBrush = "#ffffff".ToBrush();
        }

        // Dark theme uses the base icon names and light theme appends ".dark" (for example
        // "star.dark.png"); selected-state icons use one file for both themes.
        var name = IsDark ? "" : ".dark";

        // Featured has no PageType or PageParameter, and Priority 0 makes it the first tab when
        // tabs are ordered by Priority.
        this.tab.Items.Add(new TabViewItem()
        {
            Content = new TabViewIconControl("Featured", $"star{name}.png", "star.fill.selected.png", 22),
            Priority = 0,
        });

        this.tab.Items.Add(new TabViewItem()
        {
            Content = new TabViewIconControl("Search", $"search{name}.png", "search.selected.png", 22),
            Priority = 10,
            PageType = typeof(UINavigationPage),
            PageParameter = () =>
            {
                var group = ConstantValues.GetGroup("search.json", true);
                group.UseGrid = "True";
                // The reload callback registers the search handler, loads the collection view
                // model and replaces the group's Settings with its items.
                group.ReloadCallbackAsync = async() =>
                {
                    var VM = IOC.Container.GetInstance<CollectionPageViewModel>();
                    try
                    {
                        // Handles three event types under one key; re-registering on each reload
                        // replaces the previous handler.
                        ConstantValues.NativeHandlers["ExplorePageSearch"] = async c =>
                        {
                            // Typing fetches suggestions and returns each one as a Setting whose
                            // DefaultValue is the suggestion; an empty result or an exception ends
                            // in the final return null.
                            if (c.SelectedItem.Type == "TextChanged")
                            {
                                var keyWords = c.Payload?.ToString();

                                if (keyWords.IsNotEmptyItems())
                                {
                                    try
                                    {
                                        c.Indicator?.Start();
                                        var all = await dalnefen.ScorpioPlayer.Core.Extension.TryGetSuggestAsync(keyWords);

                                        if (all.IsNotEmptyItems())
                                        {
                                            return new NativeHandlerInvokeResult
                                            {
                                                Settings = all.Select(s => new SetttingsGroup.Setting
                                                {
                                                    DefaultValue = s
                                                }).ToList()
                                            };
                                        }

                                        
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        c.Indicator?.Stop();
                                    }
                                }
                            }else if (c.SelectedItem.Type == "QuerySubmitted" || c.SelectedItem.Type == "SuggestionChosen")
                            {
                                // A submit or chosen suggestion is handled only when RateLimitor
                                // admits the "ExplorePageSearch" key for the one-second window;
                                // otherwise the handler returns null without searching.
                                if (RateLimitor.CanEnter("ExplorePageSearch", TimeSpan.FromSeconds(1)))
                                {
                                    string query = c.Payload as string;
                                    if (!string.IsNullOrEmpty(query))
                                    {
                                        try
                                        {
                                            c.Indicator?.Start();
                                            var customEvent = IOC.Container.GetInstance<ICustomEvent>();
                                            // The operation scope is disposed when the try block
                                            // exits, so it covers the search and the navigation.
                                            using var op = customEvent.StartOp("ExplorePageSearch");
                                            VM.CustomEvent.TrackEvent(CustomEventNames.IMDBScorpioSearch, new()
                                            {
                                                ["Query"] = query
                                            });


                                            // The resulting ids are joined with commas into the
                                            // playlist Value; for example, three ids x, y and z
                                            // become "x,y,z" under Key = query.
                                            var all = await IMDbService.TryScorpioSearchMultipleIdAsync(query);

                                            if (!all.IsEmptyItems())
                                            {
                                                VM.CustomEvent.TrackEvent(CustomEventNames.IMDBScorpioSearchRes, new()
                                                {
                                                    ["Query"] = query,
                                                    ["ItemsCount"] = all.Length.ToString(),
                                                });

                                                var p = IOC.Container.GetInstance<PlaylistPageViewModel>();
                                                p.PlaylistType = "Source";
                                                p.CurrentPlaylist = new()
                                                {
                                                    Key = query,
                                                    Value = string.Join(",", all)
                                                };

                                                // On success, the playlist page opens in the calling
                                                // UI source and no settings are returned.
                                                c.UISource.GotoPage(p);
                                                return null;
                                            }else
                                            {
                                                ConstantValues.Alert("No Results");
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            ConstantValues.Alert?.Invoke(e.Message);
                                        }
                                        finally
                                        {
                                            c.Indicator?.Stop();
                                        }
                                    }

                                    return null;
                                }

                                
                            }
                            

                            return null;
                        };
                        // ForIOS is set before LoadAsync so that the load sees it.
                        VM.ForIOS = true;
                        await VM.LoadAsync(); 
                        group.Settings = VM.CItems.ToExtractRuntimeConfig();

                    }
                    catch (Exception e)
                    {
                        e.TrackError();
                    }
                    
                };
                
                return group;
            },
        });

        tab.Items.Add(new TabViewItem()
        {
            Content = new TabViewIconControl("Favorites", $"favorites{name}.png", "favorites.selected.png", 22),
            Priority = 100,
            PageType = typeof(UINavigationPage),
            PageParameter = () =>
            {
                // Favorites settings are loaded when the parameter is built and again on each
                // reload; a null store result becomes an empty list.
                var group = ConstantValues.GetGroup("network.json", true);
                var groups = IOC.Container.GetInstance<ISettingsGroupStore>();
                group.Settings = groups.GetGroupsAsync().ConfigureAwait(false).GetAwaiter().GetResult()?.ToExtractRuntimeConfig() ?? new List<SetttingsGroup.Setting>();
                group.ReloadCallbackAsync = async() =>
                {
                    group.Settings = groups.GetGroupsAsync().ConfigureAwait(false).GetAwaiter().GetResult()?.ToExtractRuntimeConfig() ?? new List<SetttingsGroup.Setting>();
                };

                // Reloading this page goes through the FavChanged event, so the network controller
                // is refreshed by the same path as any favorite change.
                ConstantValues.NativeHandlers["NetworkPageReload"] = async _ =>
                {
                    ConstantValues.RaiseFavChanged();
                    return null;
                };
                return group;
            },
        });
        tab.Items.Add(new TabViewItem()
        {
            Content =
                new TabViewIconControl("SCORPIO+", $"person.fill{name}.png", "person.fill.selected.png", 22),
            Priority = 1000,
            PageType = typeof(UINavigationPage),
            PageParameter = () =>
            {
                // A fresh profile group is built on every navigation to this tab.
                return XamarinExtension.GetNewGroupForProfile();
            },
        });
        #endregion
        

        // With a debugger attached on iOS, the custom tab bar is hidden and navUI2 drives tab
        // selection.
        if (Debugger.IsAttached && XamarinExtension.IsIOS)
        {
            this.tab.HideBar = true;
            this.navUI2.Visibility = Visibility.Visible;

            this.navUI2.SelectionChanged += async (a, b) =>
            {
                // Menu item IDs are tab priorities as strings, so ID "100" selects Favorites;
                // First throws if no tab matches.
                var m = tab.Items.First(c => c.Priority.ToString() == b.ID);
                this.tab.SelectItem(m);
                
            };
        }
        
        {
            // Maps tab display names to menu titles; a name missing from the map falls back to the
            // tab's PageType name.
            Dictionary<string, string> dc = new()
            {
                ["Favorites"] = "MenuItems_Favorites",
                ["SCORPIO+"] = "SCORPIOX_Code_SCORPIOPLUS",
                ["Search"] = "MenuItems_Search",
                ["Featured"] = "Featured"
            };
            foreach (var item in tab.Items)
            {
                if (navUI2.Visibility == Visibility.Visible)
                {
                    string title=item.PageType?.Name ?? "";
                    if(item.Content is TabViewIconControl c)
                    {
                        title = dc.GetStringValueByKey(c.DisplayName).IfEmptyUse(title);
                    }
                    this.MenuItems.Add(new MenuItem
                    {
                        ID = item.Priority.ToString(),
                        Title = title,
                        Key = title,
                        PageType = item.PageType,
                    });
                }
                
                // Each tab gets its own Frame, and the Tag links the Frame back to its tab so the
                // selection handler can find the tab's PageType and PageParameter.
                item.BodyContent = new Frame()
                {
                    Tag = item,
                };
            }

            // The first added tab's Frame is navigated before the bar is applied, and then the tab
            // with the lowest Priority is selected.
            var m = this.tab.Items.FirstOrDefault();
            if (m != null)
            {
                if (m.BodyContent is Frame f)
                {
                    f.Navigate(m.PageType);
                    this.tab.Apply();
                    this.tab.SelectItem(this.tab.Items.OrderBy(c => c.Priority).FirstOrDefault());
                }
            }
        }

        

        // Reacts only to CurrentItem changes, and only when the current body is a Frame tagged
        // with a TabViewItem.
        this.tab.PropertyChanged += (a, b) =>
        {
            if (b.PropertyName == nameof(tab.CurrentItem))
            {
                if (tab.CurrentBody is Frame f)
                {
                    var t = f.Tag as TabViewItem;
                    if (t != null)
                    {
                        // Later pushes through the navigator target the Frame of the selected tab.
                        if(IOC.Container.GetInstance<IPageNavigator>() is DroidRootPageNavigator n)
                        {
                            n.Frame = f;
                        }
                        
                        // Navigates when the Frame shows a different page type or a reload is
                        // forced, and invokes PageParameter again so the group is rebuilt; a
                        // forced reload also clears the back stack and resets the flag so it
                        // applies once.
                        if (this.tab.ForceReload || f.CurrentSourcePageType != t.PageType)
                        {
                            f.Navigate(t.PageType, t.PageParameter?.Invoke());
                            if(this.tab.ForceReload)
                            {
                                f.BackStack.Clear();
                                this.tab.ForceReload = false;
                            }
                        }
                    }
                }
            }
        };

        // Asks the "CreateProfileItem" handler for a new-profile page, passing a placeholder
        // ProfileItem with ID -1, then opens the returned NewPage as a PageGroup on the user page.
        ConstantValues.CreateProfileItemRequested += async (a, b) =>
        {
            var nav = UINavigationPage.UserPage;
            var res = await ConstantValues.NativeHandlers["CreateProfileItem"]?.Invoke(new SetttingsGroupEventArgs
            {
                SelectedItem = new()
                {
                    RuntimeObj = new ProfileItem
                    {
                        ID = -1,
                        Poster = "https://img.media-host.example/dl/img/icons/20.png"
                    }
                }
            });

            nav.Page_ItemSelected(nav, new SettingsEntrySelectEventArgs
            {
                SelectedItem = new()
                {
                    Type = "PageGroup",
                    Group = res.NewPage
                }
            });
            
            
        };

        // On login or logout, the current tab page is reloaded first; then, if a user ID is set,
        // the user's info is fetched and profile creation is requested when it has no profile that
        // is not deleted.
        ConstantValues.UserLoggedInLoggedOut += async (a, b) =>
        {
            tab.ReloadCurrentPage();
            try
            {

                if (AppGlobalSettings.UserID.IsNotEmptyItems())
                {
                    var aW = await $"https://gcp.media-host.example/api/AAA/GetUserInfos?userId={AppGlobalSettings.UserID}".GetUrlStringAsync();
                    var userInfo = aW?.FromJSONObject<UserInfo>();
                    var profile = userInfo?.Profiles?.FirstOrDefault(d => !d.Deleted);
                    if (profile == null)
                    {
                        ConstantValues.RaiseCreateProfileItemRequested();
                    }
                }
            }
            catch (Exception e)
            {

            }
        };

        // Pushed pages use one overlay frame: the first push creates a DroidFrameControl in
        // popbody, and later pushes navigate inside it until it closes.
        var nav = IOC.Container.GetInstance<IPageNavigator>();
        if(nav is DroidRootPageNavigator droid)
        {
            droid.NavigateToPageCallback = (type, parameter, map) =>
            {
                if(droid.CurrentFrame == null)
                {
                    // Clears popbody so that only the new overlay frame is in it.
                    this.popbody.Children.Clear();
                    var frame = new DroidFrameControl(type, parameter, map);
                    droid.CurrentFrame = frame;
                    frame.CloseCallback = () =>
                    {
                        // The reference is cleared only if this frame is still the current one, so
                        // a frame that was replaced does not reset its successor on close.
                        if(droid.CurrentFrame == frame)
                        {
                            droid.CurrentFrame = null;
                        }
                        this.popbody.Children.Clear();
                        
                    };
                    this.popbody.Children.Add(frame);
                }
                else
                {
                    // While an overlay is open, further navigation stays inside it instead of
                    // creating a second frame.
                    droid.CurrentFrame.NavigateToPage(type, parameter, map);
                }

            };
        }
    }
}
