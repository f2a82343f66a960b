/*
 * Hosts a bar of tab buttons and a body area, and moves a highlight element (brickBorder) to the
 * selected tab. Apply rebuilds the bar's grid from Items ordered by Priority, giving each item its
 * Index and a TabViewItemControl button. SelectItem stores CurrentItem, then, by AnimationType,
 * slides the highlight with storyboard sb, plays sb2 and moves the highlight by grid cell, or
 * swaps the body at once. For types 0 and 1 the body swap, the ISelectable updates and the
 * CurrentItem notification happen in Sb_Completed, which is attached when the control first loads.
 */
using Microsoft.UI.Xaml.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.UI.Xaml;
using dalnefen.Toolkit14;

namespace ParallaxGalleryControl;

/// <summary>
/// 用于具备标记并设置切换页签动画的页面切换页面
/// </summary>
public sealed partial class TabViewControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    /// <summary>
    /// 函数切换动画（能支持更多的操作）
    /// </summary>
    public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.Register
        ("AnimationType", typeof(int), typeof(TabViewControl), new PropertyMetadata(0));
    /// <summary>
    /// Apply skips rebuilding the bar only when both UseNative and IsIOS are true, and IsIOS always
    /// returns false, so this flag does not change Apply's result.
    /// </summary>
    public static readonly DependencyProperty UseNativeProperty = DependencyProperty.Register
        ("UseNative", typeof(bool), typeof(TabViewControl), new PropertyMetadata(false));
    public static readonly DependencyProperty HideBarProperty = DependencyProperty.Register
        ("HideBar", typeof(bool), typeof(TabViewControl), new PropertyMetadata(false));
    /// <summary>
    /// Only "Left" or "Right" make the bar stack tabs in rows; "Bottom" (the default) and any other
    /// string lay them out in columns.
    /// </summary>
    public static readonly DependencyProperty BarPositionProperty = DependencyProperty.Register
        ("BarPosition", typeof(string), typeof(TabViewControl), new PropertyMetadata("Bottom"));
    /// <summary>
    /// Null by default. When set and AnimationType is 0, SelectItem divides it by Items.Count to
    /// get each tab's slide step.
    /// </summary>
    public static readonly DependencyProperty BedWidthProperty = DependencyProperty.Register
        ("BedWidth", typeof(double?), typeof(TabViewControl), new PropertyMetadata(null));
    public static readonly DependencyProperty BrickBrushProperty = DependencyProperty.Register
        ("BrickBrush", typeof(Microsoft.UI.Xaml.Media.Brush), typeof(TabViewControl), new PropertyMetadata("#FFFFFF".ToBrush()));
    public static readonly DependencyProperty BrickOpacityProperty = DependencyProperty.Register
        ("BrickOpacity", typeof(double), typeof(TabViewControl), new PropertyMetadata(1.0));
    public static readonly DependencyProperty BrickCornerRadiusProperty = DependencyProperty.Register
        ("BrickCornerRadius", typeof(CornerRadius), typeof(TabViewControl), new PropertyMetadata(new CornerRadius(12)));
    public static readonly DependencyProperty BedCornerRadiusProperty = DependencyProperty.Register
        ("BedCornerRadius", typeof(CornerRadius), typeof(TabViewControl), new PropertyMetadata(new CornerRadius(0)));
    public static readonly DependencyProperty BrickMarginProperty = DependencyProperty.Register
        ("BrickMargin", typeof(Thickness), typeof(TabViewControl), new PropertyMetadata(new Thickness(0)));
    public static readonly DependencyProperty BedMarginProperty = DependencyProperty.Register
        ("BedMargin", typeof(Thickness), typeof(TabViewControl), new PropertyMetadata(new Thickness(0)));
    public static readonly DependencyProperty BedPaddingProperty = DependencyProperty.Register
        ("BedPadding", typeof(Thickness), typeof(TabViewControl), new PropertyMetadata(new Thickness(0)));
    public static readonly DependencyProperty BedBrushProperty = DependencyProperty.Register
        ("BedBrush", typeof(Microsoft.UI.Xaml.Media.Brush), typeof(TabViewControl), new PropertyMetadata("#FFFFFF".ToBrush()));

    /// <summary>
    /// Static, so one lock is shared by every TabViewControl instance, and Apply calls on different
    /// controls run one at a time.
    /// </summary>
    private static object _locker = new object();

    /// <summary>
    /// Nothing in this class subscribes to changes in this collection, so Apply must run again
    /// after items are added or removed for the bar to match.
    /// </summary>
    private readonly ObservableCollection<TabViewItem> _items = new ObservableCollection<TabViewItem>();

    /// <summary>
    /// 标签数组
    /// </summary>
    public ObservableCollection<TabViewItem> Items
    {
        get => _items;
    }

    /// <summary>
    /// 当前页面
    /// </summary>
    public TabViewItem? CurrentItem { get; set; } = null;

    public TabViewControl()
    {
        InitializeComponent();
        // The storyboards are wired in the Loaded handler instead of here.
        Loaded += TabViewControl_Loaded;
    }

    private void TabViewControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Detaching on the first Loaded means a later reload of the control cannot attach the
        // Completed handlers twice.
        Loaded -= TabViewControl_Loaded;
        sb.Completed += Sb_Completed;
        sb2.Completed += Sb_Completed;
    }

    public bool ForceReload { get; set; } = false;

    /// <summary>
    /// 重新装载页面
    /// </summary>
    public void ReloadCurrentPage()
    {
        ForceReload = true;
        // Raises the CurrentItem notification without changing CurrentItem. ForceReload stays true
        // afterwards, since this class never resets it.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentItem)));
    }

    /// <summary>
    /// 动画工作方式。0：滑块平移动画，1：滑块跳转形式，2：直接切换
    /// </summary>
    public int AnimationType
    {
        // Only 0, 1 and 2 have a branch in SelectItem; any other value makes SelectItem just set
        // CurrentItem.
        get => (int)GetValue(AnimationTypeProperty);
        set => SetValue(AnimationTypeProperty, value);
    }

    /// <summary>
    /// 使用本地布局格式
    /// </summary>
    public bool UseNative
    {
        get => (bool)GetValue(UseNativeProperty);
        set => SetValue(UseNativeProperty, value);
    }

    /// <summary>
    /// 隐藏状态栏
    /// </summary>
    public bool HideBar
    {
        get => (bool)GetValue(HideBarProperty);
        set => SetValue(HideBarProperty, value);
    }

    /// <summary>
    /// 状态栏位置
    /// </summary>
    public string BarPosition
    {
        get => (string)GetValue(BarPositionProperty);
        set => SetValue(BarPositionProperty, value);
    }

    /// <summary>
    /// 本体的宽度，<c>NULL</c>表示没有限制
    /// </summary>
    public double? BedWidth
    {
        get => (double?)GetValue(BedWidthProperty);
        set => SetValue(BedWidthProperty, value);
    }

    /// <summary>
    /// 滑块部分的颜色（影响<c>Pivot</c>）
    /// </summary>
    public Microsoft.UI.Xaml.Media.Brush BrickBrush
    {
        get => (Microsoft.UI.Xaml.Media.Brush)GetValue(BrickBrushProperty);
        set => SetValue(BrickBrushProperty, value);
    }

    /// <summary>
    /// 滑块部分的不透明度（影响<c>Pivot</c>）
    /// </summary>
    public double BrickOpacity
    {
        get => (double)GetValue(BrickOpacityProperty);
        set => SetValue(BrickOpacityProperty, value);
    }

    /// <summary>
    /// 滑块部分的圆角半径（影响<c>Pivot</c>）
    /// </summary>
    public CornerRadius BrickCornerRadius
    {
        get => (CornerRadius)GetValue(BrickCornerRadiusProperty);
        set => SetValue(BrickCornerRadiusProperty, value);
    }

    /// <summary>
    /// 本体的圆角半径（影响<c>Inset</c>）
    /// </summary>
    public CornerRadius BedCornerRadius
    {
        get => (CornerRadius)GetValue(BedCornerRadiusProperty);
        set => SetValue(BedCornerRadiusProperty, value);
    }

    /// <summary>
    /// 滑块部分的外边距
    /// </summary>
    public Thickness BrickMargin
    {
        get => (Thickness)GetValue(BrickMarginProperty);
        set => SetValue(BrickMarginProperty, value);
    }

    /// <summary>
    /// 本体部分的外边距
    /// </summary>
    public Thickness BedMargin
    {
        get => (Thickness)GetValue(BedMarginProperty);
        set => SetValue(BedMarginProperty, value);
    }

    /// <summary>
    /// 本体部分的内边距（影响<c>Grid</c>）
    /// </summary>
    public Thickness BedPadding
    {
        get => (Thickness)GetValue(BedPaddingProperty);
        set => SetValue(BedPaddingProperty, value);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// 本体部分的颜色（影响<c>Background</c>）
    /// </summary>
    public Microsoft.UI.Xaml.Media.Brush BedBrush
    {
        get => (Microsoft.UI.Xaml.Media.Brush)GetValue(BedBrushProperty);
        set => SetValue(BedBrushProperty, value);
    }
    /// <summary>
    /// 程序工作在横排模式下
    /// </summary>
    private bool _horizontal => BarPosition == "Left" || BarPosition == "Right";

    /// <summary>
    /// 程序工作在 <c>iOS</c> 操作系统上
    /// </summary>
    public bool IsIOS
    {
        get => false;
    }
    /// <summary>
    /// 切换器的实际宽度
    /// </summary>
    public double BarWidth
    {
        // Reads the layout width of the bar grid, which is 0 until the control has been measured
        // and arranged.
        get => root.ActualWidth;
    }

    /// <summary>
    /// 应用本体设置并使控件可见
    /// </summary>
    public void Apply()
    {
        lock (_locker)
        {
            // Collapsing first keeps the bar hidden when Items is empty or HideBar is true, since
            // only the final check makes it visible again.
            root.Visibility = Visibility.Collapsed;
            if (Items.IsNotEmptyItems())
            {
                if (!(this.UseNative && this.IsIOS))
                {
                    // Only the definition kind that the loop below rebuilds is cleared; the other
                    // kind is left as it is.
                    if (_horizontal)
                        root.RowDefinitions.Clear();
                    else
                        root.ColumnDefinitions.Clear();

                    // ToList takes a snapshot because removing from Children while enumerating it
                    // directly would break the loop. Elements tagged "Internal" survive every
                    // rebuild; all other children are dropped.
                    foreach (var remove in root.Children.OfType<FrameworkElement>().ToList())
                    {
                        if (remove.Tag?.ToString() != "Internal")
                            root.Children.Remove(remove);
                    }


                    var index = 0;
                    // OrderBy is stable, so Index is the sorted position. For example, priorities
                    // 5, 1, 3 get indexes 2, 0, 1, and equal priorities keep their collection
                    // order.
                    foreach (var ctl in Items.OrderBy(c => c.Priority))
                    {
                        ctl.Index = index++;
                        if (_horizontal)
                        {
                            // In a vertical bar each tab gets an Auto-height row with 16 spacing;
                            // otherwise each gets an equal star column.
                            root.RowSpacing = 16;
                            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        }
                        else
                            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                        TabViewItemControl btn = new TabViewItemControl(ctl);
                        // Uses the item's Content when it is not null, and the result of
                        // Translate() otherwise.
                        btn.ChildContent = (object?)ctl?.Content ?? ctl?.Translate();
                        btn.Clicked += Btn_Clicked;
                        root.Children.Add(btn);
                        // The button's cell matches the item's Index, which is also the cell
                        // SelectItem moves the highlight to.
                        if (_horizontal)
                            Grid.SetRow(btn, ctl.Index);
                        else
                            Grid.SetColumn(btn, ctl.Index);
                    }
                }
                if (!HideBar)
                    root.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// 本体的当前正文
    /// </summary>
    public UIElement? CurrentBody
    {
        get
        {
            var col = body.Children;
            if (col == null) return null;
            // Null when the body has no child. Otherwise it is the page that the last body swap
            // added.
            return col.FirstOrDefault();

        }
    }


    private void Btn_Clicked(object sender, object e)
    {
        // The selection only happens when the sender is a TabViewItem.
        if (sender is TabViewItem btn)
            this.SelectItem(btn);
    }

    /// <summary>
    /// 选择并转到一个选项卡。
    /// </summary>
    /// <param name="newTabItem">选项卡</param>
    public void SelectItem(TabViewItem newTabItem)
    {

        // CurrentItem is set before any animation starts, so Sb_Completed later swaps in this
        // item's body.
        CurrentItem = newTabItem;

        double? width = default;
        if (this.AnimationType == 0)
        {
            // For example, a BedWidth of 300 with 3 items gives a step of 100. Without BedWidth,
            // the step is the highlight's width plus its left and right margins, such as 80 + 4 +
            // 4 = 88.
            if (this.BedWidth != null)
                width = (double)this.BedWidth / Items.Count;
            if (!width.HasValue)
                width = brickBorder.ActualWidth + BrickMargin.Right + BrickMargin.Left;
            // With zero items the step may be infinite from the division above, but this guard
            // keeps it from reaching endx. The target is Index × step, so selecting Index 2 with a
            // step of 100 gives 200.
            if (Items.Count > 0)
            {
                endx.Value = (CurrentItem?.Index ?? 0) * width.Value;
                sb.Begin();
            }
        }
        if (this.AnimationType == 1)
        {
            // The highlight jumps to the new cell right away; the body swap waits for sb2's
            // Completed event.
            sb2.Begin();
            if (_horizontal)
                Grid.SetRow(brickBorder, newTabItem.Index);
            else
                Grid.SetColumn(brickBorder, newTabItem.Index);
        }
        if (this.AnimationType == 2)
        {
            // Does the same work as Sb_Completed synchronously but leaves startx unchanged, since
            // no slide happened.
            body.Children.Clear();
            body.Children.Add(CurrentItem.BodyContent);
            foreach (var item in Items)
            {
                if (item.Content is ISelectable selable)
                {
                    selable.UpdateSelectionStatus(CurrentItem == item);
                }
            }
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentItem)));
            if (_horizontal)
                Grid.SetRow(brickBorder, CurrentItem.Index);
            else
                Grid.SetColumn(brickBorder, CurrentItem.Index);
        }
    }


    private void Sb_Completed(object sender, object e)
    {
        // Storing the end as the next start makes the following slide begin where this one
        // stopped.
        startx.Value = endx.Value;
        body.Children.Clear();
        body.Children.Add(CurrentItem.BodyContent);
        // Every item's ISelectable content is told whether it is the current item, so exactly one
        // such tab reports selected.
        foreach (var item in Items)
        {
            if (item.Content is ISelectable selable)
            {
                selable.UpdateSelectionStatus(CurrentItem == item);
            }
        }
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentItem)));

    }
}
