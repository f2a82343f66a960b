/*
 * Hosts the currency page. It takes the view model from the container, runs its load on navigation
 * and restores the last chosen row. List selection, keypad clicks and keystrokes are then turned
 * into edits of the selected row's Amount text. _selectedCurrency is the single edit target shared
 * by the input handlers, and each of them does nothing while it is null. Selecting a row also
 * shows an indicator found by walking that row's visual tree and saves the chosen code, while new
 * chat messages scroll the chat list to its end.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Windows.System;
using WhisperUI.Models;

namespace WhisperUI;

/// <summary>
/// AI Currency conversion page with modern UI.
/// </summary>
public sealed partial class AICurrencyPage : Page
{
    /// <summary>
    /// The row that keypad and keyboard input edit; null means input is ignored.
    /// </summary>
    private CurrencyRowItem? _selectedCurrency;
    /// <summary>
    /// Indicator of the selected row, kept so it can be hidden when the selection moves.
    /// </summary>
    private Microsoft.UI.Xaml.Controls.Border? _selectedIndicator;
    private Microsoft.UI.Xaml.Controls.Border? _selectedRowBorder;

    /// <summary>
    /// Field initializers run before the constructor body, so the view model exists before
    /// InitializeComponent and its bindings.
    /// </summary>
    public AICurrencyPageViewModel VM = IOC.Container.GetInstance<AICurrencyPageViewModel>();

    public AICurrencyPage()
    {
        this.InitializeComponent();
        
        // Scroll to bottom when new messages are added
        VM.ChatMessages.CollectionChanged += ChatMessages_CollectionChanged;
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Selection waits for the load, because LoadAsync rebuilds DisplayedCurrencies and sets
        // LastSelectedCurrencyCode.
        await VM.LoadAsync();
        
        // Find and select the last selected currency
        if (VM.DisplayedCurrencies.Count > 0)
        {
            // Defaults to the first row when nothing was saved or the saved code is no longer
            // displayed.
            int targetIndex = 0;
            
            if (!string.IsNullOrEmpty(VM.LastSelectedCurrencyCode))
            {
                var lastSelected = VM.DisplayedCurrencies.FirstOrDefault(c => c.Code == VM.LastSelectedCurrencyCode);
                if (lastSelected != null)
                {
                    targetIndex = VM.DisplayedCurrencies.IndexOf(lastSelected);
                }
            }
            
            int finalIndex = targetIndex;
            // Queued on the dispatcher so the list takes in the rebuilt items first. Setting
            // SelectedIndex then raises SelectionChanged, which makes that row the edit target.
            DispatcherQueue.TryEnqueue(() => 
            {
                CurrencyListView.SelectedIndex = finalIndex;
            });
        }
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
    }

    private void RemoveButton_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Microsoft.UI.Xaml.Controls.Button button && 
            button.DataContext is CurrencyRowItem currency)
        {
            VM.RemoveCurrencyCommand.Execute(currency);
        }
    }

    /// <summary>
    /// Moves the single selection mark: the old row and indicator are cleared before the new ones
    /// are set.
    /// </summary>
    private void CurrencyListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clear previous selection
        if (_selectedIndicator != null)
        {
            _selectedIndicator.Visibility = Visibility.Collapsed;
        }
        
        if (_selectedCurrency != null)
        {
            _selectedCurrency.IsSelected = false;
        }
        
        // Set new selection
        if (CurrencyListView.SelectedItem is CurrencyRowItem currency)
        {
            _selectedCurrency = currency;
            _selectedCurrency.IsSelected = true;
            
            // Save last selected currency
            VM.LastSelectedCurrencyCode = currency.Code;
            // Writes all preferences, not just the selected code, on each selection change.
            VM.SaveDisplayedCurrenciesAsync();
            
            // Find the container and activate the indicator
            var container = CurrencyListView.ContainerFromItem(currency) as ListViewItem;
            // The container is null when the row has not been realized. The row is still selected;
            // only the indicator stays hidden.
            if (container != null)
            {
                _selectedIndicator = FindSelectionIndicator(container);
                if (_selectedIndicator != null)
                {
                    _selectedIndicator.Visibility = Visibility.Visible;
                    
                    // Start blinking animation
                    if (_selectedIndicator.Resources["BlinkAnimation"] is Microsoft.UI.Xaml.Media.Animation.Storyboard storyboard)
                    {
                        // Looks for a Storyboard keyed BlinkAnimation in the indicator's own
                        // resources and starts it only if one is there.
                        storyboard.Begin();
                    }
                }
            }
        }
        else
        {
            _selectedCurrency = null;
        }
    }
    
    /// <summary>
    /// Walks a fixed template shape: the first ContentPresenter inside the container, the first
    /// Border under it, that Border's Grid child, then any child Grid holding a Border named
    /// SelectionIndicator. Returns null as soon as the shape differs.
    /// </summary>
    private Microsoft.UI.Xaml.Controls.Border? FindSelectionIndicator(ListViewItem container)
    {
        var contentPresenter = FindVisualChild<ContentPresenter>(container);
        if (contentPresenter != null)
        {
            var border = FindVisualChild<Microsoft.UI.Xaml.Controls.Border>(contentPresenter);
            if (border != null)
            {
                // Find Grid -> RowGrid -> SelectionIndicator
                if (border.Child is Microsoft.UI.Xaml.Controls.Grid mainGrid)
                {
                    foreach (var child in mainGrid.Children)
                    {
                        if (child is Microsoft.UI.Xaml.Controls.Grid rowGrid)
                        {
                            foreach (var gridChild in rowGrid.Children)
                            {
                                if (gridChild is Microsoft.UI.Xaml.Controls.Border indicator && 
                                    indicator.Name == "SelectionIndicator")
                                {
                                    return indicator;
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Depth-first search that tests each child before descending into it. It returns the first
    /// match in that order, or null when there is none.
    /// </summary>
    private T? FindVisualChild<T>(Microsoft.UI.Xaml.DependencyObject parent) where T : Microsoft.UI.Xaml.DependencyObject
    {
        int count = Microsoft.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < count; i++)
        {
            var child = Microsoft.UI.Xaml.Media.VisualTreeHelper.GetChild(parent, i);
            if (child is T typedChild)
            {
                return typedChild;
            }
            
            var result = FindVisualChild<T>(child);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    private void KeypadButton_Click(object sender, RoutedEventArgs e)
    {
        if (_selectedCurrency == null) return;
        
        // A "Delete" tag removes the last character instead of appending text.
        if (sender is Microsoft.UI.Xaml.Controls.Button button)
        {
            // Key taken from Tag (e.g. "Delete" or an operator), otherwise from Content (e.g. "1")
            string input = (button.Tag as string) ?? button.Content?.ToString();
            
            // Handle Specials
            if (input == "Delete")
            {
                // Removes one character and leaves an empty Amount alone; "125" becomes "12".
                if (!string.IsNullOrEmpty(_selectedCurrency.Amount))
                    _selectedCurrency.Amount = _selectedCurrency.Amount.Substring(0, _selectedCurrency.Amount.Length - 1);
            }
            else if (!string.IsNullOrEmpty(input))
            {
                // Any other non-empty key text, digits and operators alike, is appended unchanged.
                _selectedCurrency.Amount += input;
            }
        }
    }
    
    private void Page_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (_selectedCurrency == null) return;
        
        // The branches are tested in order, so Shift+Number8 is matched before the digit range and
        // appends "*" rather than "8". Keys without a VirtualKey name here are compared as raw
        // integers.
        var key = e.Key;
        // Reads the Shift state from the current thread's keyboard source, so shifted main-row
        // keys can be told apart from plain ones.
        bool isShiftDown = Microsoft.UI.Input.InputKeyboardSource.GetKeyStateForCurrentThread(VirtualKey.Shift).HasFlag(Windows.UI.Core.CoreVirtualKeyStates.Down);

        // Handle numeric keys AND Plus/Minus/Multiply/Divide from NumPad or Main
        if ((int)key == 187 && isShiftDown)
        {
            _selectedCurrency.Amount += "+";
            e.Handled = true;
        }
        else if (key == VirtualKey.Add)
        {
            _selectedCurrency.Amount += "+";
            e.Handled = true;
        }
        else if (key == VirtualKey.Number8 && isShiftDown)
        {
            _selectedCurrency.Amount += "*";
            e.Handled = true;
        }
        else if (key == VirtualKey.Multiply || key == VirtualKey.X)
        {
            _selectedCurrency.Amount += "*";
            e.Handled = true;
        }
        else if ((int)key == 191 || key == VirtualKey.Divide)
        {
            _selectedCurrency.Amount += "/";
            e.Handled = true;
        }
        else if ((int)key == 189)
        {
            _selectedCurrency.Amount += "-";
            e.Handled = true;
        }
        else if (key == VirtualKey.Subtract)
        {
            _selectedCurrency.Amount += "-";
            e.Handled = true;
        }
        // Numeric keys
        else if ((key >= VirtualKey.Number0 && key <= VirtualKey.Number9) ||
                 (key >= VirtualKey.NumberPad0 && key <= VirtualKey.NumberPad9))
        {
            // NumberPad0 has a higher value than Number9, so one comparison picks the range.
            // NumberPad7 minus NumberPad0 gives "7".
            var digit = key >= VirtualKey.NumberPad0 ? 
                ((int)key - (int)VirtualKey.NumberPad0).ToString() : 
                ((int)key - (int)VirtualKey.Number0).ToString();
            _selectedCurrency.Amount += digit;
            e.Handled = true;
        }
        // Decimal point
        else if (key == VirtualKey.Decimal || (int)key == 190)
        {
            _selectedCurrency.Amount += ".";
            e.Handled = true;
        }
        // Backspace
        else if (key == VirtualKey.Back)
        {
            if (!string.IsNullOrEmpty(_selectedCurrency.Amount))
            {
                // Backspace drops one character, while Delete below clears the whole Amount.
                _selectedCurrency.Amount = _selectedCurrency.Amount.Substring(0, _selectedCurrency.Amount.Length - 1);
            }
            e.Handled = true;
        }
        // Delete -> Clear
        else if (key == VirtualKey.Delete)
        {
            _selectedCurrency.Amount = "";
            e.Handled = true;
        }
        // Enter -> Move to next
        else if (key == VirtualKey.Enter)
        {
            // Move to next currency or stay
            var currentIndex = VM.DisplayedCurrencies.IndexOf(_selectedCurrency);
            // On the last row Enter keeps the selection. Otherwise the next row is selected and
            // becomes the edit target through SelectionChanged.
            if (currentIndex >= 0 && currentIndex < VM.DisplayedCurrencies.Count - 1)
            {
                CurrencyListView.SelectedIndex = currentIndex + 1;
            }
            e.Handled = true;
        }
    }

    private void ChatTextBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Send on Enter
        if (e.Key == VirtualKey.Enter && !string.IsNullOrWhiteSpace(VM.UserMessage))
        {
            // Runs only for non-blank text. Otherwise Enter is not marked handled and the text box
            // processes it normally.
            VM.SendMessageCommand.Execute(null);
            e.Handled = true;
        }
    }
    
    private void ChatMessages_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only additions scroll, so clearing the history does not. The scroll is queued at low
        // priority so the list can create the new item first.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            // Scroll to bottom when new message is added
            DispatcherQueue.TryEnqueue(Microsoft.UI.Dispatching.DispatcherQueuePriority.Low, () =>
            {
                ScrollChatToBottom();
            });
        }
    }
    
    private void ScrollChatToBottom()
    {
        // An empty history has nothing to scroll to; otherwise the last message is brought into
        // view.
        if (ChatListView != null && VM.ChatMessages.Count > 0)
        {
            var lastItem = VM.ChatMessages[VM.ChatMessages.Count - 1];
            ChatListView.ScrollIntoView(lastItem);
        }
    }
}
