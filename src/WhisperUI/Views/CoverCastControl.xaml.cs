/*
 * Shows one cast item as a tappable poster and opens a page for it when tapped. On Android, UWP
 * and iPad a tap first plays a shake storyboard, and navigation waits for it to finish; on other
 * platforms the tap navigates at once. GotoItemAsync is rate-limited. It then either hands the
 * item to Selected subscribers, opens a view of a person, or searches by the item's text and opens
 * the results as a playlist. IsBusy and Item raise PropertyChanged through the shared Set helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using Windows.UI.Popups;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using dalnefen.ScorpioPlayer.Core.IMDb;
using dalnefen.Toolkit14;
using SCORPIOXINC.Toolkit.Std;
using Microsoft.UI.Xaml.Markup;
using MoviesFinder;

namespace WhisperUI
{
    public sealed partial class CoverCastControl : UserControl, INotifyPropertyChanged

    {
        bool isBusy;
        ICastItem _item;
        public static double Sec = 1;
        public bool IsBusy { get => isBusy; private set => Set(nameof(IsBusy), ref isBusy, value); }

        public IIndicator Indicator
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns and raises PropertyChanged only on a real change. Two nulls count as equal; a
        /// null old value with a non-null new one counts as changed; otherwise Equals decides. For
        /// example, moving Item from null to an item raises "Item".
        /// </summary>
        void Set<T>(string propertyName, ref T? field, T? value)
        {
            if (!(field is null && value is null) && (field is null || !field.Equals(value)))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();

        public ICastItem Item
        {
            get => _item;
            set => Set(nameof(Item), ref _item, value);
        }

        public CoverCastControl(ICastItem item, double cwidth = 126, double cheight = 161, double maxItem = 2)
        {
            this.Item = item;
            this.InitializeComponent();
        }

        public bool SuppressSelection { get; set; }
        public event PropertyChangedEventHandler? PropertyChanged;        
        public event EventHandler<UIViewLazyerEventArgs>? Selected;

        public Microsoft.UI.Xaml.Controls.UIElementCollection TheParent => MockMainPage.Instance.TheParent;


        /// <summary>
        /// Is null when Item is null.
        /// </summary>
        public string Id
        {
            get
            {
                return Item?.IdOrName;
            }
        }

        public UIElement CreateView => this;

        private async void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
            {
                if (SourceImageBorder != null)
                {
                    // A new transform is made on each tap and set as the target of both axis
                    // animations. It is also applied to the border, so the storyboard moves the
                    // poster itself.
                    var _cpt = new Microsoft.UI.Xaml.Media.CompositeTransform();
                    try
                    {
                        Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBX, _cpt);
                        Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBY, _cpt);
                        SourceImageBorder.RenderTransform = _cpt;

                    }
                    catch (Exception)
                    {
                    }
                    // The handler is added on each tap and removed in ShakeSB_Completed, so each
                    // finished shake navigates once.
                    shakeSB.Completed += ShakeSB_Completed;
                    shakeSB.Begin();
                }
            }
            else
            {
                await GotoItemAsync();
            }
        }

        private async void ShakeSB_Completed(object sender, object e)
        {
            shakeSB.Completed -= ShakeSB_Completed;
            await GotoItemAsync();
        }

        async Task GotoItemAsync()
        {
            // The key is the class name, so the one-second window is shared by every
            // CoverCastControl. A second tap on any poster within a second does nothing.
            if (RateLimitor.CanEnter(nameof(CoverCastControl), TimeSpan.FromSeconds(1)))

            {
                // The null check is done on a local copy; the lines below read Item again.
                var item = Item;
                if (item is null)
                {
                    return;
                }
                // With SuppressSelection set, the item is passed as the event sender and no
                // navigation happens.
                if (SuppressSelection)
                {
                    Selected?.Invoke(item, new UIViewLazyerEventArgs());
                    return;
                }
                // Values such as "nm0000123" or "42" are taken as person ids; any other text, such
                // as a name, goes to the search branch.
                if (Item.IdOrName.StartsWith("nm") || int.TryParse(Item.IdOrName, out _))
                {
                    ConstantValues.CurrentCast = (Item.IdOrName, Item.Name);
                    // When a debugger is attached or the feature flag is on, a playlist is built
                    // from the person's titles instead of opening the person page. If the person
                    // has no items, nothing opens.
                    if (Debugger.IsAttached || "UsePlaylistForPerson".HasFeatureFlag())
                    {
                        var vm = IOC.Container.GetInstance<PersonPageViewModel>();
                        vm.IMDbId = Item.IdOrName;
                        vm.ForIOS = true;
                        await vm.LoadAsync();
                        if (vm.Items.IsNotEmptyItems())
                        {
                            var pvm = IOC.Container.GetInstance<PlaylistPageViewModel>();

                            pvm.PlaylistType = "Source";
                            // The Key is the person's display name, and the Value is the item ids
                            // joined with commas.
                            pvm.CurrentPlaylist = new IDGroup { Key = Item.Name, Value = string.Join(",", vm.Items) };
                            XamarinExtension.GotoPage(this, pvm);
                        }
                    }
                    else
                    {
                        XamarinExtension.IIMDbItemTappedStatic(null, this, null, typeof(PersonPage), Item.IdOrName, true, true);
                    }

                }
                else
                {
                    try
                    {
                        var query = Item.IdOrName;
                        CustomEvent.TrackEvent(CustomEventNames.DisplayKeywordInputDialog, new Dictionary<string, string> { ["Query"] = query });
                        // Searches using the item's text as the query.
                        var items = await IMDbService.TryScorpioSearchMultipleIdAsync(query);
                        if (!items.IsEmptyItems())
                        {
                            CustomEvent.TrackEvent(CustomEventNames.OnKeywordInputChanged, new Dictionary<string, string>
                            {
                                ["Query"] = query,
                                ["ItemsCount"] = items.Length.ToString()
                            });
                            var pvm = IOC.Container.GetInstance<PlaylistPageViewModel>();

                            pvm.PlaylistType = "Source";
                            pvm.CurrentPlaylist = new IDGroup { Key = query, Value = string.Join(",", items) };

                            XamarinExtension.GotoPage(this, pvm);
                        }
                        else
                        {
                            // An empty result shows a dialog instead of navigating.
                            await new MessageDialog($"No Results").ShowAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the search or navigation is shown to the user as its
                        // message.
                        await new MessageDialog(ex.Message).ShowAsync();
                    }
                    finally
                    {
                        // Runs whether the search succeeded, found nothing, or threw; only this
                        // branch resets IsBusy.
                        IsBusy = false;
                    }
                }
            }
        }

      }
}
