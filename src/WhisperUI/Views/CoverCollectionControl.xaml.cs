/*
 * Shows the cover of one collection item at a size fixed when it is built, and reports changes to
 * its bindable properties through PropertyChanged. On a tap on Android, UWP or iPad it raises
 * ViewClicked and, when SourceImageBorder is present, plays a shake storyboard whose completion
 * opens a playlist page for the item. On other platforms the tap opens that page at once.
 */
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Windows.ApplicationModel;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.DataTransfer;
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;
using WinRT.Interop;

namespace WhisperUI;

public sealed partial class CoverCollectionControl : UserControl, INotifyPropertyChanged
{
    private bool isBusy;
    public bool IsBusy { get => isBusy; 
    
        private set => Set(nameof(IsBusy),ref isBusy,value); }


    private void Set<T>(string propertyName,ref T field,T value)
    {
        // Stores the value and raises PropertyChanged only when it differs, so assigning null over
        // null or an equal value raises nothing.
        if ((field == null && value != null) || (field != null && field.Equals(value) == false))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private CollectionItem _item;

    public CollectionItem Item
    {
        get => _item; set => Set(nameof(Item),ref _item,value);
    }

    public double CHeight { get; set; }
    public double CWidtch { get; set; }
    ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
    /// <summary>
    /// Chooses one of three sizing paths. A forced size is used as given. A non-default width keeps
    /// the aspect ratio of the given size but takes the width from the window, capped at 186.3. For
    /// example, cwidth 200, cheight 250, maxItem 2 and a window 1000 wide give 450, which is capped
    /// to 186.3, with a height of 186.3 / 0.8 = 232.875.
    /// </summary>
    public CoverCollectionControl(CollectionItem item, double cwidth = 126, double cheight = 161, double maxItem = 2, bool forceSize = false)
    {
        if (forceSize)
        {
            CWidtch = cwidth;
            CHeight = cheight;
        }
        else if (cwidth != 126)
        {
            double aspectRatio = cwidth / cheight;
            CWidtch = XamarinExtension.GetWindowWidth() * 0.9 / maxItem;
            if (CWidtch > 186.3)
            {
                CWidtch = 186.3;
            }
            CHeight = CWidtch / aspectRatio;
        }
        else
        {
            CWidtch = cwidth;
            CHeight = cheight;
        }
        this.Item = item;
        this.InitializeComponent();
        // The image is given an explicit size only on the forced path.
        if (forceSize)
        {
            SourceImage.Width = CWidtch;
            SourceImage.Height = CHeight;
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    public event EventHandler<TypedEventArgs<object>> ViewClicked;

    private void PosterImage_Tapped(object sender, TappedRoutedEventArgs e)
    {
        // The key is the same string for every instance of this control, so taps within one second
        // of a let-through tap are dropped.
        if (RateLimitor.CanEnter("CoverCollectionControl", TimeSpan.FromSeconds(1)) == false)
            return; 

        if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
        {

            if (SourceImageBorder is UIElement element)
            {
                var transform = new CompositeTransform();
                // Errors while retargeting the storyboard are swallowed, and the animation is
                // still started.
                try
                {
                    Storyboard.SetTarget(shakeSBX, transform);
                    Storyboard.SetTarget(shakeSBY, transform);

                    element.RenderTransform = transform;
                }
                catch (Exception)
                {

                }

                // The handler removes itself in ShakeSB_Completed, so each tap navigates once.
                shakeSB.Completed += ShakeSB_Completed;
                shakeSB.Begin();
            }
            ViewClicked?.Invoke(this, new TypedEventArgs<object>() {Value = Item });
        }
        else
        {
            GotoItem();
        }
    }

    private void ShakeSB_Completed(object sender, object e)
    {
        shakeSB.Completed -= ShakeSB_Completed;
        GotoItem();
    }



    private void GotoItem()
    {
        var vm = IOC.Container.GetInstance<PlaylistPageViewModel>();
        vm.PlaylistType = "Source";
        // The playlist value joins the item's IMDbs with commas; ["a","b"] becomes "a,b".
        vm.CurrentPlaylist = new IDGroup()
        {
            Key = Item.Name,
            Value = string.Join(",",Item.IMDbs)
        };


        XamarinExtension.GotoPage(this,vm);
    }

    public void UpdateItem(object item)
    {
        if (item is CollectionItem ViewItem)
        {
            this.Item = ViewItem;
        }
    }

    public void UpdateSize(int width,int height)
    {
        // Only a height of -1 is handled, giving a fixed 425:680 ratio; for example, width 425
        // gives height 680. Other heights leave the size unchanged.
        if (height == -1)
        {
            var aspactRatio = 425.0 / 680.0;
            this.SourceImageBorder.Width = CWidtch = 
                width;
            this.SourceImageBorder.Height= CHeight =
                width / aspactRatio;
        }
    }
}
