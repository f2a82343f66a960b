/*
 * Page that lists the ProfileItem entries passed as the navigation parameter in a wrapping list
 * control. It asks that control for more items once the user scrolls past 70% of the scrollable
 * height, and navigates back only after the fade-out storyboard finishes. The list is built once,
 * on the first navigation, and IsBusy, CurrentTitle and PageTitle raise PropertyChanged through
 * Set.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ParallaxGalleryControl;
using MoviesFinder;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;



namespace WhisperUI;
/// <summary> 
/// The profiles Page.
/// 个人资料页面。
/// </summary>
public sealed partial class EditProfilesPage : Page, INotifyPropertyChanged, NativeNavigable, IDismissable
{
    public Action? HideSelf { get; set; }

    /// <summary>
    /// Go back command.
    /// 返回。
    /// </summary>
    private SimpleCommand GoBackCommand;

    /// <summary>
    /// Set while the fade-out runs, so repeated commands don't start a second fade and GoBack; it
    /// is cleared in the completion handler.
    /// </summary>
    private bool goingBack = false;

    public EditProfilesPage()
    {
        GoBackCommand = new SimpleCommand((where) =>
        {
            try
            {
                if (this.Frame.CanGoBack && !goingBack)
                {
                    goingBack = true;
                    // Declared before it is assigned so the handler can unsubscribe itself;
                    // otherwise a later Begin would run old handlers again and call GoBack more
                    // than once.
                    EventHandler<object>? onCompleted = null;
                    onCompleted = (a, b) =>
                    {
                        fadeoutsb.Completed -= onCompleted;
                        goingBack = false;
                        this.Frame.GoBack(new Microsoft.UI.Xaml.Media.Animation.EntranceNavigationTransitionInfo());
                    };
                    fadeoutsb.Completed += onCompleted;
                    fadeoutsb.Begin();
                }
            }
            catch (Exception ex)
            {
                 // Failures are logged as message and stack trace and are not rethrown, so the
                 // page stays where it is.
                 XamarinExtension.WriteMessage(ex.Message, MessageTarget.Main, LogLevel.ERROR, "", null, null, null);
                 XamarinExtension.WriteMessage(ex.StackTrace, MessageTarget.Main, LogLevel.ERROR, "", null, null, null);
            }
        });

        this.InitializeComponent();
        scroller.ViewChanged += Scroller_ViewChanged;
        editprofiles.Text = "EditprofilesText".Translate();
    }

    private void Scroller_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
    {
        // With a ScrollableHeight of 1000, an offset above 700 triggers loading. Content that fits
        // (height 0) never does, and every further ViewChanged past the threshold calls LoadMore
        // again.
        if (sender is ScrollViewer scroller
         && scroller.ScrollableHeight > 0
         && scroller.VerticalOffset > scroller.ScrollableHeight * 0.7)
        {
            var target = (rootStack.Children.OfType<IHasMoreItems>()).FirstOrDefault();
            target?.LoadMore();
        }
    }

    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler? PropertyChanged;

    private bool isBusy = false;
    /// <summary>
    /// 是否繁忙。
    /// </summary>
    public bool IsBusy
    {
        get { return isBusy; }
        private set { Set(nameof(IsBusy), ref isBusy, value); }
    }

    private string? _currentTitle;
    public string? CurrentTitle
    {
        get { return _currentTitle; }
        private set { Set(nameof(CurrentTitle), ref _currentTitle, value); }
    }
    private string? _pageTitle;
    public string? PageTitle
    {
        get { return _pageTitle; }
        private set { Set(nameof(PageTitle), ref _pageTitle, value); }
    }
    private void Set<T>(string propertyName, ref T? field, T? value)
    {
        // Raises only on a real change: null to null and equal values are ignored, while a value
        // changing to null still counts.
        if ((field == null && value != null) || (field != null && !field.Equals(value)))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion

    private bool inited = false;

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        RaiseOnNavigatedTo(e.Parameter);
    }

    public void RaiseOnNavigatedTo(object e)
    {
        // Later calls, including repeat navigations to this instance, are ignored, so the list is
        // added only once.
        if (inited)
        {
            return;
        }
        inited = true;

        // Any other parameter leaves the page empty, though inited is already set.
        if (e is IEnumerable<ProfileItem> tags)
        {
            var component = new WrapHListControl(maxItem: 2, pageSize: 10, initSize: 10, width: 160, height: 160);
            foreach (var tag in tags)
            {
                component.Items.Add(tag);
            }
            component.InitLoadMore();
            component.Margin = new Microsoft.UI.Xaml.Thickness(30, 0, 30, 0);
            rootStack.Children.Add(component);
        }
    }

}
