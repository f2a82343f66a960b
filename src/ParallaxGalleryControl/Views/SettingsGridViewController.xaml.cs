/*
 * Shows a settings group as a paged list: every section's items are flattened into one queue, and
 * batches of PageSize are moved into the observable Items collection. Navigation delivers the
 * group in a NavPack. The optional reload callback is awaited before the queue is built, and then
 * the first batch is loaded. Scrolling near the bottom of the list's inner ScrollViewer loads
 * further batches, at most once per second per group key. Clicks and right taps are reported
 * through ItemSelected or the native handler executor, depending on selection mode and item type.
 */
using dalnefen.Toolkit14;
using dalnefen.ToolkitRT;

using Microsoft.UI;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;


using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Windows.UI.Input;

namespace ParallaxGalleryControl
{
	/// <summary>
	/// Navigation parameter: Param must be a SetttingsGroup for the page to load anything, Version
	/// is copied to the page, and Callback receives the page once the first batch is shown.
	/// </summary>
	public class NavPack
	{
		public Action<Control> RenderedControl { get; set; }
		public int Version { get; set; }
		public object Param { get; set; }
		public Action<IHasSetttingsGroup> Callback { get; set; }
	}
   public sealed partial class SettingsGridViewController : Page,IHasSetttingsGroup,IReloadData,INativeNavigable
	{
		SetttingsGroup _group;

		public void UpdateGroupData(SetttingsGroup group) {
			_group = group;
		}

		public static SetttingsGroup EditGroup { get; set; }
		public SetttingsGroup Group { get { return _group; } }

		public Action<SetttingsGroup> GroupCallback { get; set; }
		private object _locker = new object();
		ObservableCollection<SetttingsGroup.Item> Items = new ObservableCollection<SetttingsGroup.Item>();
		Queue<SetttingsGroup.Item> ItemsQueue = new Queue<SetttingsGroup.Item>();
		public SettingsGridViewController() {
			this.InitializeComponent();
			this.Loaded += SettingsGridViewController_Loaded;
		}
		public int PageSize { get; set; } = 20;

		public int Version { get; set; }

		/// <summary>
		/// Unsubscribes itself so this setup runs only on the first load. First() throws if the
		/// list template holds no ScrollViewer.
		/// </summary>
		private void SettingsGridViewController_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e) {
			this.Loaded-= SettingsGridViewController_Loaded;
			ViewHelper.ChildrenBreadthFirst(list, false).OfType<ScrollViewer>().First().ViewChanged += ScrollViewer_ViewChanged;
			// Only pages with Version below 2 take the shared page brush and follow later brush
			// changes.
			if (Version < 2) {
				if (Initializer.CurrentOption.PageBrush != null) {
					this.Background = Initializer.CurrentOption.PageBrush.Invoke();
				}
				if (Initializer.CurrentOption.EventHub!=null) {
					Initializer.CurrentOption.EventHub.BrushChanged+=(a,b)=> {
						this.Background = Initializer.CurrentOption.PageBrush?.Invoke();
					};
				}
			}
		}

		private void ScrollViewer_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e) {
			if (sender is ScrollViewer scroll) {

				// On the "Droid" platform every view change requests a batch; the rate limiter
				// alone throttles it.
				if (Initializer.CurrentOption.Platform=="Droid") {
					LoadMore();
					return ;
				}
				// Example: ScrollableHeight 1000 and offset 750 leave 250 pixels below the view,
				// under 300, so a batch loads. A height of 1 or less means nothing scrolls, so
				// nothing loads.
				if (scroll.ScrollableHeight > 1 && Math.Abs(scroll.ScrollableHeight-scroll.VerticalOffset)<300) {
					LoadMore();
				}
			}
		}

		public async void RaiseOnNavigatedTo(object e) {
			if (e is NavPack pack) {
				if (pack.Param is SetttingsGroup group) {
					Version = pack.Version;
					_group = group;
					var st = _group.Extension?.iOS?.HeaderType;
					if (st!=null && st.IsNotEmptyItems()) {
						var uiss = Initializer.CurrentOption.UIElementGettr(new SetttingsGroup.Item { Type = "UIElement", DefaultValue = st });
						if (uiss!=null) {
							list.Header = uiss;
						}
					}
					// Awaited before flattening so the queue reflects any data the callback
					// refreshes.
					var ts=_group.ReloadCallbackAsync?.Invoke();
					if (ts!=null) {
						await ts;
					}
					Items.Clear();
					var data = _group.Settings.SelectMany(c => c.Items).ToArray();
					ItemsQueue = new Queue<SetttingsGroup.Item>(data);
					LoadMore();
					pack .Callback?.Invoke(this);
					GroupCallback?.Invoke(group);
				}
			}
			
		}

		protected override void OnNavigatedTo(NavigationEventArgs e) {
			RaiseOnNavigatedTo(e.Parameter);
		}



		/// <summary>
		/// The key includes Group.Key, so each group has its own one-second window, and calls
		/// inside it add nothing.
		/// </summary>
		private void LoadMore() {
			if (!RateLimitor.CanEnter("SettingsGridViewController_LoadMore_" + Group.Key, TimeSpan.FromSeconds(1))) {
				return;
			}
			// Always loops PageSize times; null results are skipped, so an empty queue adds
			// nothing.
			for (int i = 0; i < PageSize; i++) {
				var item = ItemsQueue.DequeueOrDefaultEX();
				if (item!=null) {
					lock (_locker) {
						Items.Add(item);
					}
				}
			}
		}
		public event EventHandler<SettingsEntrySelectEventArgs> ItemSelected;

		private async void ListView_ItemClick(object sender, ItemClickEventArgs e) {
			if (e.ClickedItem is SetttingsGroup.Item item) {
				// Multiple mode is entered through EditModeAsync. One click hands the item to the
				// native "SelectItem" handler and leaves the mode.
				if (list.SelectionMode==ListViewSelectionMode.Multiple) {
					Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("SelectItem", new SetttingsGroupEventArgs { UISource = this, Group = Group, SelectedItem = item });
					list.SelectionMode = ListViewSelectionMode.None;
					return;
				}
				if (item.Type== "PageGroup"&& item.Group != null ) {
					ItemSelected?.Invoke(this, new SettingsEntrySelectEventArgs { SelectedItem = item,Group=item.Group });
					return;
				}
				if (item.Type== "MultiValue") {
					ItemSelected?.Invoke(this, new SettingsEntrySelectEventArgs { SelectedItem = item });
					return;
				}
				// Items whose template content implements IUIViewHasAnimator raise ItemSelected
				// only after their animation runs, with the item container as sender.
				var container = list.ContainerFromItem(e.ClickedItem);
				if (container is ContentControl cc) {
					if (cc.ContentTemplateRoot is ContentControl cc2) {
						if (cc2.Content is IUIViewHasAnimator a) {
							a.StartAnimator(() => {
								ItemSelected?.Invoke(container, new SettingsEntrySelectEventArgs { SelectedItem = item });
							});
							return;
						}
					}
				}
				ItemSelected?.Invoke(container, new SettingsEntrySelectEventArgs { SelectedItem = item });
			}
		}

		public async Task ReloadDataAsync() {
			lock (_locker) {
				try {

					var data = _group.Settings.SelectMany(c => c.Items).ToArray();
					// Example: 45 items leave 20 in Items and queue 25, which later batches add as
					// 20 and then 5. Failures are swallowed, so the list may stay partly filled.
					ItemsQueue = new Queue<SetttingsGroup.Item>(data.Skip(20));
					Items.Clear();
					foreach(var item in data.Take(20)) {
						try {
							Items.Add(item);
						}catch(Exception ex) {

						}
					}
				}catch(Exception ex) {

				}
			}
		}

		public async Task EditModeAsync() {
			list.SelectionMode = ListViewSelectionMode.Multiple;
		}

		private void ContentControl_RightTapped(object sender, RightTappedRoutedEventArgs e) {
			if (sender is ContentControl cc) {
				if (cc.DataContext is  object) {
				if (cc.DataContext is SetttingsGroup.Item item) {
						Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("RightTappedItem", new SetttingsGroupEventArgs { UISource = cc, Group = Group, SelectedItem = item });
					}
				}
			}
		}
	}
}
