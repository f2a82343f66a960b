/*
 * Code-behind for a WinUI page that plays storyboard animations from the page's resources in
 * response to view-model property changes, pointer events and focus events. The constructor looks
 * up each storyboard by key and subscribes to the view model's chat collection and
 * PropertyChanged; Unloaded removes those subscriptions and stops every storyboard. The card-flip,
 * chat and explore states are held both in private flags and in view-model properties, and the
 * flags keep animations from restarting on top of each other. Work that must wait for an animation
 * to finish is queued at low priority on the DispatcherQueue and started after a Task.Delay.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using WhisperUI.Models;
using Windows.Foundation;
using Windows.UI.Core;

namespace WhisperUI;

public sealed partial class AICocktailsEssentialsPage : Page
{
    #region - Core Properties -
    /// <summary>
    /// Resolved from the container by the field initializer, which runs before the constructor
    /// body, so VM is already set when the constructor subscribes to it.
    /// </summary>
    public AICocktailsEssentialsPageViewModel VM = IOC.Container.GetInstance<
        AICocktailsEssentialsPageViewModel>();
    #endregion

    #region - Animation Storyboards -
    /// <summary>
    /// Each field is null if its resource key is missing or is not a Storyboard, because of the
    /// `as` cast; the `?.` calls then skip that animation without any error.
    /// </summary>
    private Storyboard? _cardFlipToBackStoryboard;
    private Storyboard? _cardFlipToFrontStoryboard;
    private Storyboard? _imageRevealStoryboard;
    private Storyboard? _chatOpenStoryboard;
    private Storyboard? _chatCloseStoryboard;
    private Storyboard? _exploreExpandStoryboard;
    private Storyboard? _exploreCollapseStoryboard;
    private Storyboard? _explorePulseStoryboard;
    private Storyboard? _cardHoverInStoryboard;
    private Storyboard? _cardHoverOutStoryboard;
    private Storyboard? _searchFocusConnectorStoryboard;

    /// <summary>
    /// Records which face of the hero card is showing and is kept in step with
    /// SelectedCocktail.IsFlipped.
    /// </summary>
    private bool _isCardFlipped;
    /// <summary>
    /// While set, further IsChatOpen changes start no animation; it is cleared about 350 ms after
    /// the last chat animation began.
    /// </summary>
    private bool _isChatAnimating;
    private bool _isExploreExpanded;
    /// <summary>
    /// While the search box has focus, pointer exit does not collapse the explore section and
    /// pointer enter does not expand it.
    /// </summary>
    private bool _isSearchFocused;
    private Timer? _searchDebounceTimer;
    #endregion

    #region - Constructor & Lifecycle -
    public AICocktailsEssentialsPage()
    {
        InitializeComponent();

        Loaded += AICocktailsEssentialsPage_Loaded;
        Unloaded += AICocktailsEssentialsPage_Unloaded;

        // Initialize animation references from page resources
        _cardFlipToBackStoryboard = Resources["CardFlipToBackStoryboard"] as Storyboard;
        _cardFlipToFrontStoryboard = Resources["CardFlipToFrontStoryboard"] as Storyboard;
        _imageRevealStoryboard = Resources["ImageRevealStoryboard"] as Storyboard;
        _chatOpenStoryboard = Resources["ChatOpenStoryboard"] as Storyboard;
        _chatCloseStoryboard = Resources["ChatCloseStoryboard"] as Storyboard;
        _exploreExpandStoryboard = Resources["ExploreExpandStoryboard"] as Storyboard;
        _exploreCollapseStoryboard = Resources["ExploreCollapseStoryboard"] as Storyboard;
        _explorePulseStoryboard = Resources["ExplorePulseStoryboard"] as Storyboard;
        _cardHoverInStoryboard = Resources["CardHoverInStoryboard"] as Storyboard;
        _cardHoverOutStoryboard = Resources["CardHoverOutStoryboard"] as Storyboard;
        _searchFocusConnectorStoryboard = Resources["SearchFocusConnectorStoryboard"] as Storyboard;

        // Subscribe to VM property changes
        VM.ChatMessages.CollectionChanged += ChatMessages_CollectionChanged;
        VM.PropertyChanged += VM_PropertyChanged;
    }

    /// <summary>
    /// Awaits VM.LoadAsync before starting the reveal and pulse storyboards, so both begin only
    /// after loading has completed.
    /// </summary>
    protected override async void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        await VM.LoadAsync();

        // Play initial image reveal animation
        _imageRevealStoryboard?.Begin();

        // Start subtle pulse animation on explore circle
        _explorePulseStoryboard?.Begin();
    }

    protected override void OnNavigatedFrom(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
    }

    private void AICocktailsEssentialsPage_Loaded(object sender, RoutedEventArgs e)
    {
        // The handler only detaches itself, so it runs at most once.
        Loaded -= AICocktailsEssentialsPage_Loaded;
    }

    private void AICocktailsEssentialsPage_Unloaded(object sender, RoutedEventArgs e)
    {
        // Detaching here means later view-model events no longer reach this page's handlers after
        // it is unloaded.
        Unloaded -= AICocktailsEssentialsPage_Unloaded;

        // Unsubscribe from events
        VM.ChatMessages.CollectionChanged -= ChatMessages_CollectionChanged;
        VM.PropertyChanged -= VM_PropertyChanged;

        _searchDebounceTimer?.Dispose();
        _searchDebounceTimer = null;

        // Stop all animations
        StopAllAnimations();
    }

    private void StopAllAnimations()
    {
        // Any exception from a Stop call is caught and discarded, so it does not escape the
        // Unloaded handler.
        try
        {
            _cardFlipToBackStoryboard?.Stop();
            _cardFlipToFrontStoryboard?.Stop();
            _imageRevealStoryboard?.Stop();
            _chatOpenStoryboard?.Stop();
            _chatCloseStoryboard?.Stop();
            _exploreExpandStoryboard?.Stop();
            _exploreCollapseStoryboard?.Stop();
            _explorePulseStoryboard?.Stop();
            _cardHoverInStoryboard?.Stop();
            _cardHoverOutStoryboard?.Stop();
            _searchFocusConnectorStoryboard?.Stop();
        }
        catch { }
    }
    #endregion

    #region - Animation Triggers -
    private void VM_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only SelectedCocktail and IsChatOpen trigger animations; all other property names are
        // ignored.
        switch (e.PropertyName)
        {
            case nameof(VM.SelectedCocktail):
                OnSelectedCocktailChanged();
                break;

            case nameof(VM.IsChatOpen):
                OnChatOpenChanged();
                break;
        }
    }

    /// <summary>
    /// A new selection always starts on the front face. The flag, the model's IsFlipped and the
    /// projection's RotationY are all reset, so the new card is not drawn rotated. The reveal
    /// storyboard then replays.
    /// </summary>
    private void OnSelectedCocktailChanged()
    {
        // Reset to front when new cocktail selected
        _isCardFlipped = false;
        if (VM.SelectedCocktail != null)
        {
            VM.SelectedCocktail.IsFlipped = false;
        }

        if (HeroCardProjection != null)
        {
            HeroCardProjection.RotationY = 0;
        }

        // Trigger new image reveal animation
        _imageRevealStoryboard?.Begin();
    }

    private void OnChatOpenChanged()
    {
        // A chat open or close change that arrives during the guard window plays no animation.
        if (_isChatAnimating)
            return;

        try
        {
            _isChatAnimating = true;

            if (VM.IsChatOpen)
            {
                _chatOpenStoryboard?.Begin();
            }
            else
            {
                _chatCloseStoryboard?.Begin();
            }
        }
        finally
        {
            // Reset flag after animation duration
            DispatcherQueue.TryEnqueue(
                Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
                async () =>
                {
                    // The finally block queues the reset even if Begin throws. The delay starts
                    // when the queued lambda runs on the UI thread, and the flag is cleared 350 ms
                    // later.
                    await Task.Delay(350);
                    _isChatAnimating = false;
                });
        }
    }
    #endregion

    #region - Card Flip Animation -
    /// <summary>
    /// Toggle card between front and back faces (direct call from ViewModel)
    /// </summary>
    public void FlipCard()
    {
        if (VM.SelectedCocktail == null)
            return;

        try
        {
            // For example, if the flag is false, the to-back storyboard plays and both the flag
            // and the model's IsFlipped become true. The next call plays the to-front storyboard
            // and sets both back to false.
            if (_isCardFlipped)
            {
                _cardFlipToFrontStoryboard?.Begin();
                _isCardFlipped = false;
                VM.SelectedCocktail.IsFlipped = false;
            }
            else
            {
                _cardFlipToBackStoryboard?.Begin();
                _isCardFlipped = true;
                VM.SelectedCocktail.IsFlipped = true;
            }
        }
        catch { }
    }
    #endregion

    #region - Card Selection from Explore List -
    private void ExploreCard_PointerPressed(object sender, PointerRoutedEventArgs e)
    {
        // Each card's Tag holds its CocktailItem. Clicks on senders that are not a Border with
        // such a Tag are ignored.
        if (sender is Border border && border.Tag is CocktailItem cocktail)
        {
            VM.SelectedCocktail = cocktail;

            // Reset flip state for new cocktail
            _isCardFlipped = false;
            cocktail.IsFlipped = false;

            // Resets the rotation directly, so the card faces front even before any storyboard
            // runs.
            if (HeroCardProjection != null)
            {
                HeroCardProjection.RotationY = 0;
            }
        }
    }
    #endregion

    #region - Chat Interactions -
    private void ChatTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Enter with an empty or whitespace-only message is left unhandled and passes on to the
        // text box.
        if (e.Key == Windows.System.VirtualKey.Enter && !string.IsNullOrWhiteSpace(VM.UserMessage))
        {
            VM.SendMessageCommand.Execute(null);
            e.Handled = true;
        }
    }

    private void ChatMessages_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Auto-scroll chat to bottom when new message added
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // Scrolling is deferred at low priority so the list view can process the new item
            // before ScrollIntoView is asked to reach it.
            DispatcherQueue.TryEnqueue(
                Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
                () => ScrollChatToBottom());
        }
    }

    private void ScrollChatToBottom()
    {
        // The Count check keeps the [^1] index from failing when the collection is empty, for
        // example after it has been cleared.
        if (ChatListView != null && VM.ChatMessages.Count > 0)
        {
            ChatListView.ScrollIntoView(VM.ChatMessages[^1]);
        }
    }
    #endregion

    #region - Explore Section Animations -
    private void ExplorePanel_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        if (!_isExploreExpanded && !_isSearchFocused)
        {
            ExpandExploreSection();
        }
    }

    private void ExplorePanel_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        // Collapses on pointer exit only when the section is expanded and the search box is
        // unfocused.
        if (_isExploreExpanded && !_isSearchFocused)
        {
            CollapseExploreSection();
        }
    }

    private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        // The flag is set before expanding so that pointer exit cannot collapse the section while
        // the user is typing.
        _isSearchFocused = true;
        if (!_isExploreExpanded)
        {
            ExpandExploreSection();
        }

        _searchFocusConnectorStoryboard?.Begin();
    }

    private void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        _isSearchFocused = false;

        // Collapse if search is empty
        if (string.IsNullOrWhiteSpace(VM.SearchText))
        {
            CollapseExploreSection();
        }
    }

    private void ExpandExploreSection()
    {
        // Repeated calls while already expanded do nothing, so the expand storyboard does not
        // restart.
        if (_isExploreExpanded)
            return;

        _isExploreExpanded = true;
        VM.IsExploreExpanded = true;

        // Stop pulse animation when expanding
        _explorePulseStoryboard?.Stop();

        // Play expand animation
        _exploreExpandStoryboard?.Begin();
    }

    private void CollapseExploreSection()
    {
        // Returns early when already collapsed, so the collapse storyboard and the delayed pulse
        // are not queued twice.
        if (!_isExploreExpanded)
            return;

        _isExploreExpanded = false;
        VM.IsExploreExpanded = false;

        // Play collapse animation
        _exploreCollapseStoryboard?.Begin();

        // Resume pulse animation after collapse completes
        DispatcherQueue.TryEnqueue(
            Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
            async () =>
            {
                // The pulse restarts only if nothing re-expanded the section during the wait. For
                // example, if the pointer re-enters after 200 ms, the flag is true again when the
                // delay ends, and the pulse stays stopped.
                await Task.Delay(400); // Wait for collapse animation
                if (!_isExploreExpanded)
                {
                    _explorePulseStoryboard?.Begin();
                }
            });
    }

    private void ExploreCard_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        if (sender is Border border)
        {
            try
            {
                // Set target for hover in animation
                Storyboard.SetTarget(_cardHoverInStoryboard, border);
                _cardHoverInStoryboard?.Begin();
            }
            catch { }
        }
    }

    private void ExploreCard_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        if (sender is Border border)
        {
            try
            {
                // Set target for hover out animation
                Storyboard.SetTarget(_cardHoverOutStoryboard, border);
                _cardHoverOutStoryboard?.Begin();
            }
            catch { }
        }
    }
    #endregion
}
