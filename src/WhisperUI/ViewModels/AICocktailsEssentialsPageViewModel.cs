/*
 * Backs a cocktail browsing page. LoadAsync fills AllCocktails with every cocktail from the
 * service and FilteredCocktails with the visible subset that navigation, index binding and search
 * work against. Setting SelectedCocktail updates IsSelected on every item and starts that item's
 * image load. Search text changes run a filter pass that fades out dropped items, rebuilds the
 * list sorted by title, and fades items back in one after another. Chat sends the typed text, with
 * the current selection, to the service and appends both sides of the exchange to ChatMessages.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using System.Collections.ObjectModel;
using WhisperUI.Models;
using WhisperUI.Services;
using dalnefen.Toolkit14;
using Microsoft.Extensions.Logging;

namespace WhisperUI;

[Singleton]
public class AICocktailsEssentialsPageViewModel : ViewModelBase
{
    /// <summary>
    /// Holds the full loaded set; FilteredCocktails is rebuilt from it on each search, so items
    /// must come from here to be filterable.
    /// </summary>
    public ObservableCollection<CocktailItem> AllCocktails { get; } = new();
    public ObservableCollection<CocktailItem> FilteredCocktails { get; } = new();
    private readonly ICustomEvent customEvent;
    private readonly IAICocktailsService cocktailsService;
    private CocktailItem? _selectedCocktail;
    private string _searchText = string.Empty;
    private string _statusText = "Loading...";
    private string _cocktailCountText = "";
    
    // Chat properties
    public ObservableCollection<CocktailChatMessage> ChatMessages { get; } = new();
    private string _userMessage = string.Empty;

    public AICocktailsEssentialsPageViewModel(ICustomEvent customEvent, IAICocktailsService cocktailsService)
    {
        this.customEvent = customEvent;
        this.cocktailsService = cocktailsService;
        UseLocalDispather = true;
        InitCommands();
    }

    public CocktailItem? SelectedCocktail
    {
        get => _selectedCocktail;
        set
        {
            // The previous value is captured before Set so the side effects below run only when
            // the selection really changes.
            var old = _selectedCocktail;
            Set(nameof(SelectedCocktail), ref _selectedCocktail, value);
            
            if (old != value)
            {
                // Update IsSelected on all items
                foreach (var c in AllCocktails)
                {
                    // Walks AllCocktails rather than the filtered list so items hidden by search
                    // also lose their IsSelected flag.
                    c.IsSelected = (c == value);
                }
                
                RaisePropertyChanged(nameof(HasSelectedCocktail));
                RaisePropertyChanged(nameof(SelectedCocktailIndex));
                
                // Load images for selected cocktail
                if (value != null)
                {
                    // Started without awaiting, so the setter returns at once while images load in
                    // the background.
                    _ = value.LoadImagesAsync();
                }
            }
        }
    }

    public bool HasSelectedCocktail => SelectedCocktail != null;
    
    public int SelectedCocktailIndex
    {
        // Gives -1 both when nothing is selected and when the selection is not in the filtered
        // list, since IndexOf returns -1 for a missing item.
        get => SelectedCocktail != null ? FilteredCocktails.IndexOf(SelectedCocktail) : -1;
        set
        {
            // Out-of-range values, including -1 from a list control, are ignored, so the selection
            // is never cleared this way.
            if (value >= 0 && value < FilteredCocktails.Count)
            {
                SelectedCocktail = FilteredCocktails[value];
            }
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            var old = _searchText;
            Set(nameof(SearchText), ref _searchText, value);
            if (old != value)
            {
                // Runs synchronously up to its first await, then finishes later; overlapping calls
                // are sorted out by _searchVersion.
                ApplySearchAnimated();
            }
        }
    }
    
    private bool _isFiltering = false;
    /// <summary>
    /// Bumped by every search pass; a pass that sees a different value after its delay stops
    /// without touching the list.
    /// </summary>
    private int _searchVersion;
    public bool IsFiltering
    {
        get => _isFiltering;
        set => Set(nameof(IsFiltering), ref _isFiltering, value);
    }
    
    private bool _isAIThinking = false;
    private bool _isChatOpen = false;
    private bool _isHistoryExpanded = false;
    private bool _isInstructionsExpanded = false;
    private bool _isExploreExpanded = false;

    public string StatusText
    {
        get => _statusText;
        set => Set(nameof(StatusText), ref _statusText, value);
    }
    
    public string CocktailCountText
    {
        get => _cocktailCountText;
        set => Set(nameof(CocktailCountText), ref _cocktailCountText, value);
    }
    
    public string UserMessage
    {
        get => _userMessage;
        set => Set(nameof(UserMessage), ref _userMessage, value);
    }
    
    public bool IsAIThinking
    {
        get => _isAIThinking;
        set => Set(nameof(IsAIThinking), ref _isAIThinking, value);
    }
    
    public bool IsChatOpen
    {
        get => _isChatOpen;
        set => Set(nameof(IsChatOpen), ref _isChatOpen, value);
    }
    
    public bool IsHistoryExpanded
    {
        get => _isHistoryExpanded;
        set => Set(nameof(IsHistoryExpanded), ref _isHistoryExpanded, value);
    }
    
    public bool IsInstructionsExpanded
    {
        get => _isInstructionsExpanded;
        set => Set(nameof(IsInstructionsExpanded), ref _isInstructionsExpanded, value);
    }
    
    public bool IsExploreExpanded
    {
        get => _isExploreExpanded;
        set => Set(nameof(IsExploreExpanded), ref _isExploreExpanded, value);
    }

    public SimpleCommand NextCocktailCommand;
    public SimpleCommand PreviousCocktailCommand;
    public SimpleCommand FlipCardCommand;
    public SimpleCommand ToggleChatCommand;
    public SimpleCommand SendMessageCommand;
    public SimpleCommand ToggleHistoryCommand;
    public SimpleCommand ToggleInstructionsCommand;
    public XamlCommand<CocktailItem> SelectCocktailCommand;

    private void InitCommands()
    {
        NextCocktailCommand = new(_ =>
        {
            if (FilteredCocktails.Count == 0) return;
            var currentIndex = SelectedCocktailIndex;
            // Wraps around, for example with 5 items index 4 goes to 0; an index of -1 also lands
            // on 0.
            var nextIndex = (currentIndex + 1) % FilteredCocktails.Count;
            SelectedCocktail = FilteredCocktails[nextIndex];
        });

        PreviousCocktailCommand = new(_ =>
        {
            if (FilteredCocktails.Count == 0) return;
            var currentIndex = SelectedCocktailIndex;
            var prevIndex = currentIndex - 1;
            // Covers both stepping back from index 0 and a -1 index: -1 becomes -2, and both go to
            // the last item.
            if (prevIndex < 0) prevIndex = FilteredCocktails.Count - 1;
            SelectedCocktail = FilteredCocktails[prevIndex];
        });

        FlipCardCommand = new(_ =>
        {
            if (SelectedCocktail != null)
            {
                SelectedCocktail.IsFlipped = !SelectedCocktail.IsFlipped;
            }
        });
        
        ToggleChatCommand = new(_ =>
        {
            IsChatOpen = !IsChatOpen;
        });
        
        SendMessageCommand = new(async _ =>
        {
            await SendChatMessageAsync();
        });
        
        ToggleHistoryCommand = new(_ =>
        {
            IsHistoryExpanded = !IsHistoryExpanded;
            // Opening history closes instructions, while closing it leaves instructions as they
            // are; the next command mirrors this.
            if (IsHistoryExpanded) IsInstructionsExpanded = false;
        });
        
        ToggleInstructionsCommand = new(_ =>
        {
            IsInstructionsExpanded = !IsInstructionsExpanded;
            if (IsInstructionsExpanded) IsHistoryExpanded = false;
        });
        
        SelectCocktailCommand = new(cocktail =>
        {
            if (cocktail != null)
            {
                SelectedCocktail = cocktail;
            }
        });
    }

    public override async Task LoadAsync()
    {
        // The busy scope is disposed when the method exits, including after the catch below.
        using var _ = MakeBusy();

        try
        {
            StatusText = "Loading cocktails...";
            
            var cocktails = await cocktailsService.LoadAllCocktailsAsync();
            
            // Both lists are cleared first so a repeated load replaces the items instead of adding
            // duplicates.
            AllCocktails.Clear();
            FilteredCocktails.Clear();
            
            foreach (var cocktail in cocktails)
            {
                AllCocktails.Add(cocktail);
                FilteredCocktails.Add(cocktail);
            }

            // Update count
            CocktailCountText = $"{AllCocktails.Count} cocktails";
            
            // Load images for all cocktails
            foreach (var cocktail in AllCocktails)
            {
                // Images load one cocktail at a time, so "Ready" appears only after all have
                // finished, and a failure skips the remaining loads and the first selection.
                await cocktail.LoadImagesAsync();
            }

            // Select first cocktail
            if (FilteredCocktails.Count > 0)
            {
                // Selecting here starts another image load for this item through the setter.
                SelectedCocktail = FilteredCocktails[0];
            }

            StatusText = "Ready";
        }
        catch (Exception ex)
        {
            // Errors from loading are reported and shown in the status text instead of being
            // rethrown.
            customEvent.TrackError(ex);
            StatusText = $"Error: {ex.Message}";
        }
    }

    private async void ApplySearchAnimated()
    {
        // Captures this pass's version so the check after the delay can tell whether a newer
        // search has started.
        var version = ++_searchVersion;
        IsFiltering = true;
        
        // Matching is case-insensitive: the query and each field are lowercased, and an empty
        // query keeps every cocktail.
        var query = SearchText?.Trim().ToLowerInvariant() ?? "";
        
        // Determine which cocktails should be visible
        var shouldBeVisible = string.IsNullOrEmpty(query)
            ? AllCocktails.ToHashSet()
            : AllCocktails.Where(c =>
                c.Title.ToLowerInvariant().Contains(query) ||
                (c.TastingNote?.ToLowerInvariant().Contains(query) ?? false) ||
                c.Ingredients.Any(i => i.Name?.ToLowerInvariant().Contains(query) ?? false)
            ).ToHashSet();
        
        // Animate OUT cocktails that will be removed (fade them out first)
        var toRemove = FilteredCocktails.Where(c => !shouldBeVisible.Contains(c)).ToList();
        
        foreach (var cocktail in toRemove)
        {
            // Only items currently shown but no longer matching are hidden; matching items keep
            // their state during the exit delay.
            cocktail.IsVisible = false;
        }
        
        // Small delay for exit animation
        if (toRemove.Count > 0)
        {
            // The 150 ms wait happens only when something is leaving; otherwise the pass continues
            // without yielding.
            await Task.Delay(150);
        }
        // A superseded pass returns here and leaves IsFiltering set, since the newer pass set it
        // true and will clear it.
        if (version != _searchVersion) return;
        
        // Clear the collection
        FilteredCocktails.Clear();
        
        // Add visible cocktails back, sorted by title
        var sortedVisible = shouldBeVisible.OrderBy(c => c.Title).ToList();
        
        foreach (var cocktail in sortedVisible)
        {
            // Restores visibility on items an earlier pass hid before they are re-added.
            cocktail.IsVisible = true;
            FilteredCocktails.Add(cocktail);
        }
        
        // Update count
        CocktailCountText = $"{FilteredCocktails.Count} cocktails";
        
        // Trigger staggered entrance for all visible cocktails
        for (int i = 0; i < FilteredCocktails.Count; i++)
        {
            var cocktail = FilteredCocktails[i];
            // Staggers entrance by 30 ms per position, for example the fourth item (index 3) waits
            // 90 ms.
            var delay = i * 30;
            _ = Task.Run(async () =>
            {
                await Task.Delay(delay);
                // The delay runs on a pool thread, so the opacity change is marshalled back to the
                // UI thread.
                IOC.RunAtUI(() =>
                {
                    cocktail.Opacity = 1;
                });
            });
        }
        
        // Select first cocktail if current selection isn't visible
        if (SelectedCocktail != null && !FilteredCocktails.Contains(SelectedCocktail))
        {
            // FirstOrDefault yields null when nothing matches, which clears the selection and
            // HasSelectedCocktail.
            SelectedCocktail = FilteredCocktails.FirstOrDefault();
        }
        else if (SelectedCocktail == null && FilteredCocktails.Count > 0)
        {
            SelectedCocktail = FilteredCocktails[0];
        }
        
        IsFiltering = false;
    }
    
    private async Task SendChatMessageAsync()
    {
        // The message is trimmed before both the emptiness check and sending, so surrounding
        // whitespace is never sent.
        var message = UserMessage?.Trim();
        if (string.IsNullOrWhiteSpace(message))
            return;
            
        try
        {
            IsAIThinking = true;
            // The input is cleared before the service call, so the box empties while the reply is
            // pending.
            UserMessage = string.Empty;
            
            // Add user message
            ChatMessages.Add(new CocktailChatMessage(message, true));
            
            // Get AI response
            var response = await cocktailsService.AskAboutCocktailAsync(message, SelectedCocktail);
            
            // Add AI response
            ChatMessages.Add(new CocktailChatMessage(response, false));
        }
        catch (Exception ex)
        {
            customEvent.TrackError(ex);
            // A failure is shown in the conversation as a non-user message, so the user's message
            // stays without a reply.
            ChatMessages.Add(new CocktailChatMessage($"Error: {ex.Message}", false));
        }
        finally
        {
            // Always cleared, whether the call succeeded or failed.
            IsAIThinking = false;
        }
    }
}
