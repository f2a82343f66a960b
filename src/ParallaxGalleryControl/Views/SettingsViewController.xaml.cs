/*
 * Shows one settings group in a WinUI page, either as grouped sections or as a flat list of items
 * for edit-style groups, and routes item clicks and right-taps to handlers. The group arrives
 * through the constructor, through a NavPack navigation parameter, or through the static
 * OneOffPayload that is read on Loaded, and each path ends in Init, which fills the lists and
 * chooses which one is visible. The static EditGroup is shared by every instance: Init sets or
 * clears it, and item clicks pass it on. When AutoFocus is set before construction, layout of the
 * main list finds a rendered cell and, after AutoFocusDelay, passes its container to the NavPack's
 * RenderedControl callback.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using static System.SystemExtension;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Text;
using static dalnefen.Toolkit14.SetttingsGroup;

namespace ParallaxGalleryControl;
public sealed partial class SettingsViewController : Microsoft.UI.Xaml.Controls.Page, IHasSetttingsGroup, IReloadData
{
    /// <summary>
    /// Read only in the constructor, so it must be set before the page is created; changing it
    /// later has no effect on pages that already exist.
    /// </summary>
    public static bool AutoFocus;

    SetttingsGroup _group;
    /// <summary>
    /// Set by List_SizeChanged; on Loaded, if present, the delayed RenderedControl callback runs
    /// again with this container.
    /// </summary>
    Control DefaultFocusItem;
    NavPack _navPack;
    /// <summary>
    /// Static, so it is shared across pages: the next page to raise Loaded takes it and clears it.
    /// </summary>
    public static NavPack OneOffPayload { get; set; }
    public void UpdateGroupData(dalnefen.Toolkit14.SetttingsGroup group)
    {
        _group = group;
    }
    /// <summary>
    /// Static and shared by all instances, so the most recent Init wins; it is null after Init with
    /// a group that is not edit-style.
    /// </summary>
    public static SetttingsGroup EditGroup
    {
        get; set;
    }
    public SetttingsGroup Group => _group;

    public Action<SetttingsGroup> GroupCallback { get; set; }
    /// <summary>
    /// Wait used by both delayed focus callbacks before they return to the UI thread.
    /// </summary>
    public static TimeSpan AutoFocusDelay = TimeSpan.FromSeconds(1);
    public SettingsViewController()
    {
        this.InitializeComponent();
        this.Loaded += SettingsViewController_Loaded;
        // Removes the handler that Loaded adds when Version is below 2; without this the hub would
        // keep a reference to the page and keep setting its background.
        this.Unloaded += (a, b) =>
        {
            if (Initializer.CurrentOption.EventHub != null)
                Initializer.CurrentOption.EventHub.BrushChanged -= EventHub_BrushChanged;
        };
        if (AutoFocus)
        {
            customGroupSectionList.SizeChanged += List_SizeChanged;
            list.SizeChanged += List_SizeChanged;
            list2.SizeChanged += List_SizeChanged;
            list3.SizeChanged += List_SizeChanged;
        }
    }

    private void List_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Skips zero-width layout passes; the sender must also have a rendered width and must be
        // list itself, so size changes on the other three lists never trigger focus.
        if (e.NewSize.Width > 0)
        {
            if (sender is Control container)
            {
                if (container.RenderSize.Width > 0 && container == list)
                {


                    // Takes the first UserControl implementing ICellUserControl in the list's
                    // visual tree and maps its CellItem back to its row container.
                    if (ExtInternal.FindVisualChild<UserControl, ICellUserControl>(container) is ICellUserControl cell)
                    {

                        Control container1 = list.ContainerFromItem(cell.CellItem) as Control;
                        if (container1 != null)
                        {
                            {
                                DefaultFocusItem = container1;
                                // The delay runs on the thread pool and the callback is queued
                                // back onto the UI thread; each qualifying size change schedules
                                // another callback.
                                Task.Run(async () =>
                                {
                                    await Task.Delay(AutoFocusDelay);
                                    DispatcherQueue.TryEnqueue(() =>
                                    {
                                        _navPack? .RenderedControl?.Invoke(container1);
                                    });
                                });
                            }
                        }

                    }
                }
            }
        }
    }

    private void SettingsViewController_Loaded(object sender, RoutedEventArgs e)
    {
        if(OneOffPayload is not null)
        {
            // Cleared before use so that no later page receives the same payload.
            var  nv = OneOffPayload;
            OneOffPayload = null;
            AssignNavPack(nv);
        }
        if (DefaultFocusItem != null)
        {
            Task.Run(async () =>
            {
                await Task.Delay(AutoFocusDelay);
                DispatcherQueue.TryEnqueue(() =>
                {
                    _navPack?.RenderedControl?.Invoke(DefaultFocusItem);
                });
            });
        }

        // Version comes from the NavPack, so pages built through the constructor keep 0 and also
        // follow the page brush.
        if (Version < 2)
        {
            {
                this.Background = Initializer.CurrentOption.PageBrush?.Invoke();
                if (Initializer.CurrentOption.EventHub != null) {
                    Initializer.CurrentOption.EventHub.BrushChanged += EventHub_BrushChanged;
                }
            }


        }
    }

    private void EventHub_BrushChanged(object sender, EventArgs e)
    {
        this.Background = Initializer.CurrentOption.PageBrush?.Invoke();
    }

    public SettingsViewController(SetttingsGroup group) : this()
    {
        Init(group);
    }
    private void Init(SetttingsGroup group)
    {
        _group = group;
        // Edit-style groups need a non-null Key. For example, Key "ProfileEdit" or "OpenURL", or
        // Type "NoneList…", hides list and shows a flat list; Type "NoneListSV…" uses list2 inside
        // list2sv, and anything else uses list3.
        if (group.Key != null
            && (group.Key.EndsWith("Edit") || group.Key.EndsWith("Modify")
                || group.Key == "OpenURL"
                || group.Type.IsNotEmptyItems() && group.Type.StartsWith("NoneList")

                ))
        {
            EditGroup = group;
            list.IsItemClickEnabled = false;
            list.SelectionMode = Microsoft.UI.Xaml.Controls.ListViewSelectionMode.None;
            list.Visibility = Visibility.Collapsed;
            if (group.Type.IsNotEmptyItems() && group.Type.StartsWith("NoneListSV"))
            {
                list2sv.Visibility = Visibility.Visible;
                // Flattens the items of every settings section into one array for the flat list.
                list2.ItemsSource = _group.Settings.SelectMany(c => c.Items).ToArray();
            }
            else
            {
                list3.Visibility = Visibility.Visible;
                list3.ItemsSource = _group.Settings.SelectMany(c => c.Items).ToArray();
            }
        }
        else
        {
            EditGroup = null;
        }

        // Built for every group and used either by the custom section or by the grouped
        // CollectionViewSource.
        var groups = _group.Settings.Select(c => new GroupedItem2(c)).ToArray();

        // When the CustomGroup flag is on, every other list is hidden, including the flat list
        // chosen above, and the grouped items go to customGroupSectionList.
        if (Group.IsRuntimeFlagOn("CustomGroup", () => Initializer.CurrentOption.RuntimeFlags.IsRuntimeFlagOn("CustomGroup")))
        {
            list.Visibility = Visibility.Collapsed;
            list3.Visibility = Visibility.Collapsed;
            list2sv.Visibility = Visibility.Collapsed;
            customGroupSection.Visibility = Visibility.Visible;
            customGroupSectionList.ItemsSource = groups;
        }
        else
        {
            cvs.Source = groups;
        }
    }
    public int Version { get; set; }
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        var navp = e.Parameter as NavPack;
        if (navp != null)
        {
            AssignNavPack(navp);
        }
    }
    /// <summary>
    /// Packs whose Param is not a SetttingsGroup are ignored. The pack is stored before Init so
    /// RenderedControl is available later, and both callbacks run after Init so that they see a
    /// filled page.
    /// </summary>
    void AssignNavPack(NavPack navp) { 
        if (navp != null)
        {
            if (navp.Param is SetttingsGroup group)
            {
                _navPack = navp;
                Version = navp.Version;
                Init(group);
                navp.Callback?.Invoke(this);
                GroupCallback?.Invoke(group);
            }
        }
    }
    public event EventHandler<SettingsEntrySelectEventArgs> ItemSelected;
    private async void ListView_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is SetttingsGroup.Item item)
        {
            // Multiple mode is set by EditModeAsync. A click hands the item to the "SelectItem"
            // native handler and resets to None, so that mode lasts for a single pick.
            if (list.SelectionMode == Microsoft.UI.Xaml.Controls.ListViewSelectionMode.Multiple)
            {
                Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("SelectItem", new SetttingsGroupEventArgs()
                {
                    UISource = this,
                    Group = this.Group,
                    SelectedItem = item
                });
                list.SelectionMode = Microsoft.UI.Xaml.Controls.ListViewSelectionMode.None;
            }
            else
            {
                // In single mode, the action depends on the item's Type string.
                if (item.Type == "PageGroup" && item.Group != null)
                {
                    ItemSelected?.Invoke(this, new SettingsEntrySelectEventArgs()
                    {
                        SelectedItem = item,
                        Group = item.Group,
                    });
                }
                else if (item.Type == "MultiValue")
                {
                    ItemSelected?.Invoke(this, new SettingsEntrySelectEventArgs()
                    {
                        SelectedItem = item,
                    });
                }
                else if (item.Type == "ToggleSwitch")
                {
                    // Toggle rows flip the switch inside the clicked row and raise no event.
                    var ctrlSw = ExtInternal.FindVisualChild<Microsoft.UI.Xaml.Controls.ToggleSwitch>(list.ContainerFromItem(e.ClickedItem));
                    if (ctrlSw != null) ctrlSw.IsOn = !ctrlSw.IsOn;

                }
                else
                {
                    var ctrl = list.ContainerFromItem(e.ClickedItem);
                    // A descendant of the row that implements the handler interface handles the
                    // click itself; otherwise ItemSelected is raised with the row container as
                    // sender. Both paths pass EditGroup, which is null for groups that are not
                    // edit-style.
                    if (ExtInternal.FindVisualChild<DependencyObject, ISettingsEntrySelectEventArgsHandler>(ctrl) is ISettingsEntrySelectEventArgsHandler a)
                    {
                        a.HandleSettingsEntrySelectEvent(new SettingsEntrySelectEventArgs()
                        {
                            SelectedItem = item,
                            Group = EditGroup,
                        });
                    }
                    else
                        ItemSelected?.Invoke(ctrl, new SettingsEntrySelectEventArgs()
                        {
                            SelectedItem = item,
                            Group = EditGroup,
                        });
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds only the grouped items from the current _group; visibility and the flat edit lists
    /// stay as Init left them. It completes synchronously.
    /// </summary>
    public async System.Threading.Tasks.Task ReloadDataAsync()
    {
        var groups = _group.Settings.Select(c => new GroupedItem2(c)).ToArray();

        if (Group.IsRuntimeFlagOn("CustomGroup", () => Initializer.CurrentOption.RuntimeFlags.IsRuntimeFlagOn("CustomGroup")))
        {
           
            customGroupSectionList.ItemsSource = groups;
        }
        else
        {
            cvs.Source = groups;
        }
    }

    /// <summary>
    /// Puts list into Multiple mode, which ListView_ItemClick treats as a one-item selection for
    /// the native handler.
    /// </summary>
    public async System.Threading.Tasks.Task EditModeAsync()
    {
        list.SelectionMode = Microsoft.UI.Xaml.Controls.ListViewSelectionMode.Multiple;
    }

    private void ContentControl_RightTapped(object sender, Microsoft.UI.Xaml.Input.RightTappedRoutedEventArgs e)
    {
        if (sender is ContentControl contentContol)
        {
            // The item comes from the row's DataContext; Indicator is null when no
            // SettingsUINavigationController ancestor exists.
            if (contentContol.DataContext is Item item)
            {
                Initializer.CurrentOption.NativeHandlerExecutor?.Invoke("RightTappedItem", new SetttingsGroupEventArgs()
                {
                    UISource = contentContol,
                    Group = this.Group,
                    SelectedItem = item,
                    Indicator = UIHelper.FindParent<SettingsUINavigationController>(this)?.GetIndicator
                });
            }
        }
    }
}
