/*
 * Presents a CollectionPlaylist as a sized cover. Its bound properties notify through the shared
 * Set helper, which raises PropertyChanged only when a value actually changes. The item
 * constructor works out the cover size from the window width before it stores the item. Tapping
 * the poster calls a rate limiter keyed by the control's name, with a one-second window.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using MoviesFinder;
using System;
using System.ComponentModel;

namespace WhisperUI;

public sealed partial class CoverProductionControl : UserControl, INotifyPropertyChanged
{
    public CoverProductionControl()
    {
        InitializeComponent();
    }

    public int maxItem { get; set; } = 2;

    public CoverProductionControl(CollectionPlaylist item, double cwidth = 126, double cheight = 188, double maxItem = 2, bool calc = true) : this()
    {
        // The non-short-circuit | means the window-based size is used unless calc is false and
        // cwidth is exactly 126. For example, 126x188 with maxItem 2 in a 1000-wide window gives
        // 450, which is clamped to 186.3, so the height is 186.3/0.670 ≈ 278 and the given aspect
        // ratio is kept.
        if (cwidth != 126 | calc)
        {
            var key = cwidth / cheight;

            CWidtch = XamarinExtension.GetWindowWidth() * 0.9 / maxItem;
            if (CWidtch > 186.3)
            {
                CWidtch = 186.3;
            }
            CHeight = CWidtch / key;
        }
        else
        {
            CWidtch = cwidth;
            CHeight = cheight;
        }
        // Assigned straight to the field, so no PropertyChanged fires for Item here.
        headerText = item;

    }

    public event PropertyChangedEventHandler PropertyChanged;
    public UIElementCollection TheParent => MockMainPage.Instance?.TheParent;

    private bool isBusy;
    private double _cHeight = 175;
    private double _cWidtch = 126;
    private bool _showTitle = true;

    public bool IsBusy
    {
        get { return isBusy; }
        private set { Set(nameof(IsBusy), ref isBusy, value); }
    }

    /// <summary>
    /// Compares using the old value's Equals. Null to null and equal values leave the field as it
    /// is and raise nothing.
    /// </summary>
    void Set<T>(string propertyName, ref T field, T value)
    {
        if (field == null && value != null || field != null && !field.Equals(value))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    private CollectionPlaylist headerText;

    public static double Sec = 1.0;
    public CollectionPlaylist Item
    {
        get { return headerText; }
        set { Set(nameof(Item), ref headerText, value); }
    }
    public double CHeight
    {
        get { return _cHeight; }
        set { Set(nameof(CHeight), ref _cHeight, value); }
    }
    public double CWidtch
    {
        get { return _cWidtch; }
        set { Set(nameof(CWidtch), ref _cWidtch, value); }
    }

    public bool ShowTitle
    {
        get { return _showTitle; }
        set { Set(nameof(ShowTitle), ref _showTitle, value); }
    }

    private void PosterImage_Tapped(object sender, TappedRoutedEventArgs e)
    {
        RateLimitor.CanEnter(nameof(CoverProductionControl), TimeSpan.FromSeconds(1));
    }
}
