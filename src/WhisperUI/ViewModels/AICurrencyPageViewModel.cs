/*
 * Runs a multi-currency converter page together with an AI chat panel about the same currencies.
 * LoadAsync fetches rates and fills AllCurrencies from the currency service. It then reads saved
 * preferences and builds DisplayedCurrencies as separate row copies, each wired back to
 * OnCurrencyAmountChanged so that editing one row rewrites every other row's Amount.
 * _currentBaseCurrency remembers the last row that drove a nonzero conversion, so refreshing rates
 * or changing the list through the selection dialog can re-run the conversion from it. Chat
 * commands send the user's text or a fixed prompt, plus a text summary of the displayed rows, to
 * the AI service and append the replies to ChatMessages.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WhisperUI.Models;
using WhisperUI.Services;

namespace WhisperUI;

/// <summary>
/// View model for the AI Currency page with full currency functionality access.
/// </summary>
[Singleton]
public class AICurrencyPageViewModel : ViewModelBase
{
    private readonly INavigation navigation;
    private readonly ICustomEvent customEvent;
    private readonly IWindowAccessor windowAccessor;
    private readonly ICurrencyService currencyService;
    private readonly IAICurrencyAIService aiCurrencyService;

    // Store current base currency for recalculation
    private CurrencyRowItem _currentBaseCurrency = null;
    /// <summary>
    /// Re-entrancy guard for OnCurrencyAmountChanged. It is true only while a recalculation is
    /// writing amounts, so any call that arrives during that time returns without doing anything.
    /// </summary>
    private bool _isUpdatingAmounts = false;
    /// <summary>
    /// Code of the row last picked in the page's list. SaveDisplayedCurrenciesAsync persists it
    /// only when it is non-empty, and LoadAsync restores it.
    /// </summary>
    private string _lastSelectedCurrencyCode = null;
    /// <summary>
    /// Master list from the currency service. LoadAllCurrenciesAsync clears and refills this same
    /// collection instead of replacing it, and displayed rows are built from it by code lookup.
    /// </summary>
    private ObservableCollection<CurrencyRowItem> _allCurrencies = new ObservableCollection<CurrencyRowItem>();
    /// <summary>
    /// Rows shown on the page. Each one is a copy made by InitializeCurrencyForDisplay, not an item
    /// from AllCurrencies, so the rates here change only when ExecuteRefreshRatesAsync copies them
    /// over.
    /// </summary>
    private ObservableCollection<CurrencyRowItem> _displayedCurrencies = new ObservableCollection<CurrencyRowItem>();
    /// <summary>
    /// Codes offered as shortcuts in the selection dialog. They come from GetDefaultFrequentlyUsed
    /// unless settings hold a non-empty list.
    /// </summary>
    private List<string> _frequentlyUsedCodes = new List<string>();
    private string _lastUpdateText = "Loading...";
    private string _dataSourceText = "";
    private bool _isRefreshing = false;
    private string _statusText = string.Empty;

    // Chat-related fields
    private ObservableCollection<CurrencyChatMessage> _chatMessages = new ObservableCollection<CurrencyChatMessage>();
    private string _userMessage = string.Empty;
    /// <summary>
    /// True while a chat request is outstanding. Every chat command clears it in finally, including
    /// after an early return.
    /// </summary>
    private bool _isAIThinking = false;
    private bool _isChatExpanded = false;

    /// <summary>
    /// Command objects are created by InitCommands during construction; these fields are null until
    /// then.
    /// </summary>
    public SimpleCommand AddCurrencyCommand;
    public XamlCommand<CurrencyRowItem> RemoveCurrencyCommand;
    public SimpleCommand RefreshRatesCommand;

    // Chat-related commands
    public SimpleCommand SendMessageCommand;
    public SimpleCommand ToggleChatCommand;
    public SimpleCommand QuickConvertCommand;
    public SimpleCommand TravelTipsCommand;
    public SimpleCommand RateInsightCommand;

    /// <summary>
    /// Constructor with dependency injection.
    /// </summary>
    public AICurrencyPageViewModel(
        INavigation navigation,
        ICustomEvent customEvent,
        IWindowAccessor windowAccessor,
        ICurrencyService currencyService,
        IAICurrencyAIService aiCurrencyService)
    {
        this.navigation = navigation;
        this.customEvent = customEvent;
        this.windowAccessor = windowAccessor;
        this.currencyService = currencyService;
        this.aiCurrencyService = aiCurrencyService;
        UseLocalDispather = true;
        
        StatusText = LocalizationUI.AICurrency_CalculatorReady.Translate();
        InitCommands();
    }

    #region Properties

    public ObservableCollection<CurrencyRowItem> AllCurrencies
    {
        get => _allCurrencies;
        set => Set(nameof(AllCurrencies), ref _allCurrencies, value);
    }

    public ObservableCollection<CurrencyRowItem> DisplayedCurrencies
    {
        get => _displayedCurrencies;
        set => Set(nameof(DisplayedCurrencies), ref _displayedCurrencies, value);
    }

    public List<string> FrequentlyUsedCodes
    {
        get => _frequentlyUsedCodes;
        set => Set(nameof(FrequentlyUsedCodes), ref _frequentlyUsedCodes, value);
    }

    /// <summary>
    /// Gets or sets the last selected currency code.
    /// </summary>
    public string LastSelectedCurrencyCode
    {
        get => _lastSelectedCurrencyCode;
        set => Set(nameof(LastSelectedCurrencyCode), ref _lastSelectedCurrencyCode, value);
    }

    public string LastUpdateText
    {
        get => _lastUpdateText;
        set => Set(nameof(LastUpdateText), ref _lastUpdateText, value);
    }

    public string DataSourceText
    {
        get => _dataSourceText;
        set => Set(nameof(DataSourceText), ref _dataSourceText, value);
    }

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set => Set(nameof(IsRefreshing), ref _isRefreshing, value);
    }

    public string StatusText
    {
        get => _statusText;
        set => Set(nameof(StatusText), ref _statusText, value);
    }

    public ObservableCollection<CurrencyChatMessage> ChatMessages
    {
        get => _chatMessages;
        set => Set(nameof(ChatMessages), ref _chatMessages, value);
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

    public bool IsChatExpanded
    {
        get => _isChatExpanded;
        set => Set(nameof(IsChatExpanded), ref _isChatExpanded, value);
    }

    #endregion

    #region Command Initialization

    private void InitCommands()
    {
        // Each async command wraps its Execute method in an async lambda. Every one of those
        // methods catches its own exceptions and reports them in StatusText or the chat.
        AddCurrencyCommand = new SimpleCommand(async _ => await ExecuteAddCurrencyAsync());
        RemoveCurrencyCommand = new XamlCommand<CurrencyRowItem>(ExecuteRemoveCurrency);
        RefreshRatesCommand = new SimpleCommand(async _ => await ExecuteRefreshRatesAsync());
        
        // Chat commands
        SendMessageCommand = new SimpleCommand(async _ => await ExecuteSendMessageAsync());
        // Toggling needs no service call, so it flips the flag synchronously.
        ToggleChatCommand = new SimpleCommand(_ => IsChatExpanded = !IsChatExpanded);
        QuickConvertCommand = new SimpleCommand(async _ => await ExecuteQuickConvertAsync());
        TravelTipsCommand = new SimpleCommand(async _ => await ExecuteTravelTipsAsync());
        RateInsightCommand = new SimpleCommand(async _ => await ExecuteRateInsightAsync());
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Gets default displayed currency codes (USD, EUR, GBP, CNY, JPY, HKD).
    /// </summary>
    private List<string> GetDefaultDisplayedCurrencies()
    {
        // Used when settings hold no saved list, and as the fallback set in LoadAsync's recovery
        // path. Codes missing from AllCurrencies are skipped rather than added.
        return new List<string> { "USD", "EUR", "GBP", "CNY", "JPY", "HKD" };
    }

    /// <summary>
    /// Gets default frequently used currency codes.
    /// </summary>
    private List<string> GetDefaultFrequentlyUsed()
    {
        return new List<string> { "USD", "CNY", "EUR", "HKD", "MYR", "SGD", "AUD", "GBP" };
    }

    /// <summary>
    /// Formats the last update time as a human-readable string.
    /// </summary>
    private string FormatLastUpdateTime(DateTime updateTime)
    {
        // Age is measured against local time, and the branches are tested from the shortest age
        // up. A time in the future gives a negative span and counts as just now. For example, 90
        // minutes gives TotalMinutes 90 (not under 60) and TotalHours 1.5 (under 24), so the
        // UpdatedToday text with the clock time is used even if that time fell on the previous
        // calendar day.
        var timeSpan = DateTime.Now - updateTime;

        if (timeSpan.TotalMinutes < 1)
            return LocalizationUI.AICurrency_UpdatedJustNow.Translate();
        else if (timeSpan.TotalMinutes < 60)
            return string.Format(LocalizationUI.AICurrency_UpdatedMinutesAgo.Translate(), (int)timeSpan.TotalMinutes);
        else if (timeSpan.TotalHours < 24)
            return string.Format(LocalizationUI.AICurrency_UpdatedToday.Translate(), updateTime.ToString("HH:mm"));
        else if (timeSpan.TotalDays < 2)
            return string.Format(LocalizationUI.AICurrency_UpdatedYesterday.Translate(), updateTime.ToString("HH:mm"));
        else if (timeSpan.TotalDays < 7)
            return string.Format(LocalizationUI.AICurrency_UpdatedThisWeek.Translate(), updateTime.ToString("dddd"), updateTime.ToString("HH:mm"));
        else
            return string.Format(LocalizationUI.AICurrency_UpdatedOther.Translate(), updateTime.ToString("MMM dd"), updateTime.ToString("HH:mm"));
    }

    /// <summary>
    /// Called when any currency amount changes. Recalculates all other currencies.
    /// </summary>
    public void OnCurrencyAmountChanged(CurrencyRowItem changedCurrency)
    {
        // Any call that arrives while a recalculation is running returns at once, for instance if
        // a row's AmountChanged fires while the loop below writes its Amount. Only the outer
        // call's row drives the conversion.
        if (_isUpdatingAmounts)
            return;

        try
        {
            // The flag is set inside try so that finally always clears it, including on the early
            // return for a zero amount and on an exception.
            _isUpdatingAmounts = true;

            // Parse the changed amount
            var baseAmount = changedCurrency.NumericValue;
            

            // Amounts below 1e-7, including any negative value, count as zero. The other rows are
            // set to "0" and the status text stays as it was. _currentBaseCurrency is not changed,
            // so a later refresh still recalculates from the previous base row.
            if (baseAmount < 0.0000001)
                 {
                foreach (var displayed in DisplayedCurrencies)
                {
                    if (displayed != changedCurrency)
                    {
                        displayed.Amount = "0";
                    }
                }
                return;
            }

            // Store as current base currency
            _currentBaseCurrency = changedCurrency;

            // Recalculate all other currencies
            foreach (var displayed in DisplayedCurrencies)
            {
                if (displayed != changedCurrency)
                {
                    try
                    {
                        // All rates are relative to one common unit, so the amount is first
                        // divided back into that unit and then multiplied out. For example, 100 in
                        // a row with rate 1 gives (100 / 1) * 0.9 = 90 in a row with rate 0.9, and
                        // 15000 in a row with rate 150.
                        double convertedValue = ((baseAmount / changedCurrency.ExchangeRate) * displayed.ExchangeRate);

                        // Format with appropriate decimal places
                        string formattedValue;
                        // Precision grows as the value shrinks, using the current culture. 15000
                        // becomes "15,000.00" with grouping (N2), 90 becomes "90.00", 0.05 becomes
                        // "0.0500" and 0.004 becomes "0.004000".
                        if (convertedValue >= 1000)
                        {
                            formattedValue = convertedValue.ToString("N2");
                        }
                        else if (convertedValue >= 1)
                        {
                            formattedValue = convertedValue.ToString("F2");
                        }
                        else if (convertedValue >= 0.01)
                        {
                            formattedValue = convertedValue.ToString("F4");
                        }
                        else
                        {
                            formattedValue = convertedValue.ToString("F6");
                        }

                        displayed.Amount = formattedValue;
                    }
                    catch (Exception ex)
                    {
                        // A failure on one row marks only that row as "Error"; the loop carries on
                        // with the rest.
                        ex.TrackError();
                        displayed.Amount = "Error";
                    }
                }
            }

            // Counts every row except the edited one, which is expected to be in
            // DisplayedCurrencies. With one displayed row the count is 0 and the plain Ready text
            // is shown; three rows give 2 and the plural label.
            int count = DisplayedCurrencies.Count - 1;
            if (count > 0)
            {
                string pluralText = count == 1 ? LocalizationUI.AICurrency_Currency.Translate() : LocalizationUI.AICurrency_Currencies.Translate();
                StatusText = string.Format(
                    LocalizationUI.AICurrency_ConvertedCurrencies.Translate(),
                    count, pluralText, changedCurrency.Code, changedCurrency.Symbol, baseAmount);
            }
            else
            {
                StatusText = LocalizationUI.AICurrency_Ready.Translate();
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
            // Errors outside the per-row catch are reported in the status line, and amounts
            // already written stay as they are.
            StatusText = string.Format(LocalizationUI.AICurrency_ConversionError.Translate(), ex.Message);
        }
        finally
        {
            _isUpdatingAmounts = false;
        }
    }

    /// <summary>
    /// Sets up the amount changed event for a currency item.
    /// Uses a simple delegate that references OnCurrencyAmountChanged.
    /// </summary>
    private void SetupCurrencyAmountChangeHandler(CurrencyRowItem currency)
    {
        // Clear any existing delegate to prevent memory leaks and multiple bindings
        currency.AmountChanged = null;
        
        // Create the delegate that references the ViewModel method
        currency.AmountChanged = new Action<CurrencyRowItem>(OnCurrencyAmountChanged);
    }

    /// <summary>
    /// Initializes a currency item to match RefreshRates output exactly.
    /// </summary>
    private CurrencyRowItem InitializeCurrencyForDisplay(CurrencyRowItem source)
    {
        // Builds a fresh row so the displayed list never shares objects with AllCurrencies. The
        // initializer, including Amount "0", runs before SetupCurrencyAmountChangeHandler attaches
        // OnCurrencyAmountChanged.
        var currency = new CurrencyRowItem
        {
            Code = source.Code,
            Name = source.Name,
            Symbol = source.Symbol,
            Country = source.Country,
            ExchangeRate = source.ExchangeRate,
            IsCrypto = source.IsCrypto,
            FlagPath = source.FlagPath,
            Amount = "0"
        };

        // Setup the amount changed event
        SetupCurrencyAmountChangeHandler(currency);

        return currency;
    }

    /// <summary>
    /// Verifies that exchange rates are loaded and valid.
    /// </summary>
    private bool VerifyExchangeRates()
    {
        // Stops at the first row whose rate is zero or negative and names its code in the status
        // text. An empty list passes.
        foreach (var currency in DisplayedCurrencies)
        {
            if (currency.ExchangeRate <= 0)
            {
                StatusText = string.Format(LocalizationUI.AICurrency_InvalidRate.Translate(), currency.Code);
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Command Implementations

    /// <summary>
    /// Lets the user edit the displayed set through CurrencySelectionDialog. It then rebuilds the
    /// rows, saves preferences and reports the net change in row count.
    /// </summary>
    private async Task ExecuteAddCurrencyAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteAddCurrencyAsync");
        try
        {
            StatusText = LocalizationUI.AICurrency_OpeningSelector.Translate();

            var dialog = new CurrencySelectionDialog();
            var dialogVM = dialog.VM;

            // Pass current state to dialog
            dialogVM.AllCurrencies = this.AllCurrencies;
            // The dialog receives only the displayed codes, not the row objects. Its result comes
            // back as a code list that is rebuilt against AllCurrencies.
            dialogVM.DisplayedCurrencyCodes = DisplayedCurrencies.Select(c => c.Code).ToList();
            dialogVM.FrequentlyUsedCodes = this.FrequentlyUsedCodes;
            StatusText = string.Format(LocalizationUI.AICurrency_SelectFrom.Translate(), AllCurrencies.Count);

            // Show dialog
            var result = await dialog.ShowAsync();

            // Only the primary button applies the selection. Any other result, including
            // dismissing the dialog, leaves the list untouched.
            if (result == ContentDialogResult.Primary)
            {
                StatusText = LocalizationUI.AICurrency_UpdatingList.Translate();

                // Update displayed currencies
                var selectedCodes = dialogVM.GetSelectedCurrencyCodes();
                var previousCount = DisplayedCurrencies.Count;

                // Update both displayed and frequently used lists
                await UpdateDisplayedCurrenciesAsync(selectedCodes);
                // Read from the dialog after the rows are rebuilt, so the save that follows writes
                // the new codes and this list together.
                FrequentlyUsedCodes = dialogVM.FrequentlyUsedCodes;

                // Save preferences
                await SaveDisplayedCurrenciesAsync();

                // Reports the net difference only. Going from 6 rows to 8 reports 2 added, while
                // swapping one code for another reports the list as unchanged.
                var newCount = DisplayedCurrencies.Count - previousCount;
                if (newCount > 0)
                {
                    string pluralText = newCount == 1 ? LocalizationUI.AICurrency_Currency.Translate() : LocalizationUI.AICurrency_Currencies.Translate();
                    StatusText = string.Format(LocalizationUI.AICurrency_AddedCurrencies.Translate(), newCount, pluralText, DisplayedCurrencies.Count);
                }
                else if (newCount < 0)
                {
                    // Currencies were removed
                    var removedCount = Math.Abs(newCount);
                    string pluralText = removedCount == 1 ? LocalizationUI.AICurrency_Currency.Translate() : LocalizationUI.AICurrency_Currencies.Translate();
                    StatusText = string.Format(LocalizationUI.AICurrency_RemovedCurrencies.Translate(), removedCount, pluralText, DisplayedCurrencies.Count);
                }
                else
                {
                    StatusText = string.Format(LocalizationUI.AICurrency_ListUnchanged.Translate(), DisplayedCurrencies.Count);
                }

                XamarinExtension.AddUpdate(op, "currencies_count", DisplayedCurrencies.Count.ToString());
                XamarinExtension.AddUpdate(op, "added_count", newCount.ToString());
            }
            else
            {
                StatusText = LocalizationUI.AICurrency_SelectionCancelled.Translate();
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
            op.AddUpdate("error", ex.Message);
            StatusText = string.Format(LocalizationUI.AICurrency_FailedToUpdate.Translate(), ex.Message);
        }
    }

    /// <summary>
    /// Refuses to drop the final row, so the converter always keeps at least one. It then writes
    /// the remaining codes to settings.
    /// </summary>
    private void ExecuteRemoveCurrency(CurrencyRowItem currency)
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteRemoveCurrency");
        try
        {
            if (DisplayedCurrencies.Count > 1)
            {
                // The label is built before removal so the status text can still name the row.
                var name = currency.Code + " (" + currency.Name + ")";
                DisplayedCurrencies.Remove(currency);
                SaveDisplayedCurrenciesAsync();
                string pluralText = DisplayedCurrencies.Count == 1 ? LocalizationUI.AICurrency_Currency.Translate() : LocalizationUI.AICurrency_Currencies.Translate();
                StatusText = string.Format(LocalizationUI.AICurrency_RemovedCurrency.Translate(), name, DisplayedCurrencies.Count, pluralText);
                XamarinExtension.AddUpdate(op, "removed_currency", currency.Code);
                XamarinExtension.AddUpdate(op, "remaining_count", DisplayedCurrencies.Count.ToString());
            }
            else
            {
                StatusText = LocalizationUI.AICurrency_CannotRemoveLast.Translate();
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
            op.AddUpdate("error", ex.Message);
            StatusText = string.Format(LocalizationUI.AICurrency_FailedToRemove.Translate(), ex.Message);
        }
    }

    /// <summary>
    /// Re-downloads rates, reloads the master list and copies the fresh rates into the displayed
    /// rows by code, keeping each row's typed Amount. It then re-runs the conversion from the
    /// remembered base row.
    /// </summary>
    private async Task ExecuteRefreshRatesAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteRefreshRatesAsync");
        try
        {
            // Cleared in finally, whatever the outcome.
            IsRefreshing = true;
            StatusText = LocalizationUI.AICurrency_Connecting.Translate();

            // Get fresh exchange rates
            var ratesInfo = await currencyService.GetExchangeRatesAsync();

            // A null result, or one marked unsuccessful, leaves all rates and amounts as they
            // were. It only reports the service's error text, or "Unknown error" when there is
            // none.
            if (ratesInfo != null && ratesInfo.IsSuccessful)
            {
                StatusText = string.Format(LocalizationUI.AICurrency_LoadingCount.Translate(), ratesInfo.Rates.Count);

                // Reload all currencies (this will have fresh rates from previous step)
                await LoadAllCurrenciesAsync();

                StatusText = LocalizationUI.AICurrency_UpdatingRates.Translate();

                // Update exchange rates for displayed currencies only
                // We don't change Amount values - they remain active and user's input stays preserved
                int updatedCount = 0;
                foreach (var displayed in DisplayedCurrencies)
                {
                    // Rows are matched by code because displayed rows are copies. A displayed code
                    // missing from the reloaded list keeps its old rate and is not counted.
                    var freshRate = AllCurrencies.FirstOrDefault(c => c.Code == displayed.Code);
                    if (freshRate != null)
                    {
                        // Update only the rate, not the amount
                        displayed.ExchangeRate = freshRate.ExchangeRate;
                        updatedCount++;
                    }
                }

                // Recalculate conversions using the current base currency and its amount
                // Since the user's input (Amount) remains unchanged, we just need to update
                // the other currencies based on the new exchange rates
                StatusText = LocalizationUI.AICurrency_RecalculatingConversions.Translate();
                
                // If there's an active currency (base), use it to recalculate
                if (_currentBaseCurrency != null)
                {
                    // Find the matching currency in DisplayedCurrencies (it may have been updated)
                    var baseCurrency = DisplayedCurrencies.FirstOrDefault(c => c.Code == _currentBaseCurrency.Code);
                    // The base row is looked up by code in the current list. Recalculation runs
                    // only when a row with that code is still displayed.
                    if (baseCurrency != null)
                    {
                        // Trigger recalculation with the current amount
                        OnCurrencyAmountChanged(baseCurrency);
                    }
                }

                // Header texts are updated only on a successful fetch.
                LastUpdateText = FormatLastUpdateTime(ratesInfo.LastUpdate);
                DataSourceText = $"{ratesInfo.DataSource} ({ratesInfo.Rates.Count} currencies)";

                string pluralText = updatedCount == 1 ? LocalizationUI.AICurrency_Rate.Translate() : LocalizationUI.AICurrency_Rates.Translate();
                StatusText = string.Format(LocalizationUI.AICurrency_UpdatedRates.Translate(), updatedCount, pluralText, ratesInfo.DataSource);

                XamarinExtension.AddUpdate(op, "success", "true");
                XamarinExtension.AddUpdate(op, "updated_count", updatedCount.ToString());
                XamarinExtension.AddUpdate(op, "total_rates", ratesInfo.Rates.Count.ToString());
                XamarinExtension.AddUpdate(op, "update_time", ratesInfo.LastUpdate.ToString());
            }
            else
            {
                var errorMsg = ratesInfo?.ErrorMessage ?? "Unknown error";
                StatusText = string.Format(LocalizationUI.AICurrency_FailedToRefresh.Translate(), errorMsg);
                XamarinExtension.AddUpdate(op, "success", "false");
                XamarinExtension.AddUpdate(op, "error", errorMsg);
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
            op.AddUpdate("error", ex.Message);
            StatusText = string.Format(LocalizationUI.AICurrency_RefreshFailed.Translate(), ex.Message);
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    #endregion

    #region Chat Command Implementations

    /// <summary>
    /// Builds context about the user's current currencies and rates for the AI.
    /// </summary>
    private string BuildCurrencyContext()
    {
        // Builds the plain-text summary sent with chat questions: one line listing the codes, a
        // header line, one line per displayed row with its rate to four decimals, and the
        // last-update text, all joined by newlines. A row with code USD, name "US Dollar" and rate
        // 1 gives "  USD (US Dollar): 1.0000".
        var context = new List<string>();
        
        // Add user's displayed currencies
        context.Add($"User's displayed currencies: {string.Join(", ", DisplayedCurrencies.Select(c => c.Code))}");
        
        // Add current rates for displayed currencies
        context.Add("Current exchange rates (vs USD):");
        foreach (var currency in DisplayedCurrencies)
        {
            context.Add($"  {currency.Code} ({currency.Name}): {currency.ExchangeRate:F4}");
        }
        
        // Add last update info
        context.Add($"Last updated: {LastUpdateText}");
        
        return string.Join("\n", context);
    }

    /// <summary>
    /// Sends the typed question with the currency summary and appends both sides of the exchange to
    /// ChatMessages.
    /// </summary>
    private async Task ExecuteSendMessageAsync()
    {
        // Blank or whitespace-only input returns before any op is started, so nothing is tracked
        // or shown.
        if (string.IsNullOrWhiteSpace(UserMessage))
        {
            return;
        }
        
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteSendMessageAsync");
        try
        {
            // Add user message
            var userMsg = new CurrencyChatMessage(UserMessage, true);
            // The user's message is shown before the service call, so it stays in the history even
            // if the call fails.
            ChatMessages.Add(userMsg);
            
            // Copied before UserMessage is cleared; clearing it first would lose the text to send.
            var message = UserMessage;
            UserMessage = string.Empty;
            IsAIThinking = true;

            // Build currency context
            var currencyContext = BuildCurrencyContext();

            // Send to AI with context
            string aiResponse = await aiCurrencyService.AskCurrencyQuestionAsync(
                message, 
                currencyContext
            );

            // Add AI response
            var aiMsg = new CurrencyChatMessage(aiResponse, false);
            ChatMessages.Add(aiMsg);

            XamarinExtension.AddUpdate(op, "success", "true");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            // Failures appear as an AI-side message in the chat, not in the status line.
            var errorMsg = new CurrencyChatMessage($"Sorry, an error occurred: {ex.Message}", false);
            ChatMessages.Add(errorMsg);
        }
        finally
        {
            IsAIThinking = false;
        }
    }

    /// <summary>
    /// Asks the AI to convert the base row's Amount into the other displayed currencies.
    /// </summary>
    private async Task ExecuteQuickConvertAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteQuickConvertAsync");
        try
        {
            IsAIThinking = true;

            // Get the current base currency or first one
            var baseCurrency = _currentBaseCurrency ?? DisplayedCurrencies.FirstOrDefault();
            // Falls back to the first displayed row when no base has been set. With neither, a
            // hint is posted and finally still clears IsAIThinking.
            if (baseCurrency == null)
            {
                var noDataMsg = new CurrencyChatMessage("Please add some currencies first.", false);
                ChatMessages.Add(noDataMsg);
                return;
            }

            // Create a conversion request
            var request = $"Convert {baseCurrency.Amount} {baseCurrency.Code} to all my other currencies and explain the conversions briefly.";
            
            // The Amount string goes into the prompt exactly as the row holds it.
            var userMsg = new CurrencyChatMessage(request, true);
            ChatMessages.Add(userMsg);

            // Build currency context
            var currencyContext = BuildCurrencyContext();

            var aiResponse = await aiCurrencyService.AskCurrencyQuestionAsync(request, currencyContext);
            var aiMsg = new CurrencyChatMessage(aiResponse, false);
            ChatMessages.Add(aiMsg);

            XamarinExtension.AddUpdate(op, "success", "true");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            var errorMsg = new CurrencyChatMessage($"Error: {ex.Message}", false);
            ChatMessages.Add(errorMsg);
        }
        finally
        {
            IsAIThinking = false;
        }
    }

    /// <summary>
    /// Asks for travel advice on every displayed code. The chat shows a short label while the full
    /// question goes to the service.
    /// </summary>
    private async Task ExecuteTravelTipsAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteTravelTipsAsync");
        try
        {
            IsAIThinking = true;

            // With no displayed rows the code list is empty and the question is still sent.
            var currencyList = string.Join(", ", DisplayedCurrencies.Select(c => c.Code));
            var question = $"Give me travel tips for using these currencies: {currencyList}. Include tips about exchange, payment methods, and common pitfalls.";
            
            var userMsg = new CurrencyChatMessage($"Travel tips for my currencies", true);
            ChatMessages.Add(userMsg);

            // Build currency context
            var currencyContext = BuildCurrencyContext();

            var aiResponse = await aiCurrencyService.AskCurrencyQuestionAsync(question, currencyContext);
            var aiMsg = new CurrencyChatMessage(aiResponse, false);
            ChatMessages.Add(aiMsg);

            XamarinExtension.AddUpdate(op, "success", "true");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            var errorMsg = new CurrencyChatMessage($"Error: {ex.Message}", false);
            ChatMessages.Add(errorMsg);
        }
        finally
        {
            IsAIThinking = false;
        }

    }

    /// <summary>
    /// Requests an insight on the pair formed by the first two displayed rows. It uses their rate
    /// ratio and GetCurrencyInsightAsync, not the general question method.
    /// </summary>
    private async Task ExecuteRateInsightAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_ExecuteRateInsightAsync");
        try
        {
            IsAIThinking = true;

            // A pair needs two rows. This check runs after IsAIThinking is set, and finally clears
            // it again.
            if (DisplayedCurrencies.Count < 2)
            {
                var noDataMsg = new CurrencyChatMessage("Please add at least 2 currencies to get rate insights.", false);
                ChatMessages.Add(noDataMsg);
                return;
            }

            var firstCurrency = DisplayedCurrencies[0];
            var secondCurrency = DisplayedCurrencies[1];
            // Gives units of the second currency per unit of the first. A first rate of 1 and a
            // second rate of 0.9 give 0.9 / 1 = 0.9.
            var currentRate = secondCurrency.ExchangeRate / firstCurrency.ExchangeRate;

            var userMsg = new CurrencyChatMessage($"Rate insight: {firstCurrency.Code}/{secondCurrency.Code}", true);
            ChatMessages.Add(userMsg);

            var aiResponse = await aiCurrencyService.GetCurrencyInsightAsync(firstCurrency.Code, secondCurrency.Code, currentRate);
            var aiMsg = new CurrencyChatMessage(aiResponse, false);
            ChatMessages.Add(aiMsg);

            XamarinExtension.AddUpdate(op, "success", "true");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            XamarinExtension.AddUpdate(op, "error", ex.Message);
            var errorMsg = new CurrencyChatMessage($"Error: {ex.Message}", false);
            ChatMessages.Add(errorMsg);
        }
        finally
        {
            IsAIThinking = false;
        }
    }

    /// <summary>
    /// Replaces any earlier chat history with the single localized greeting. It is called only at
    /// the end of a successful LoadAsync.
    /// </summary>
    private void AddWelcomeMessage()
    {
        ChatMessages.Clear();
        
        // Add welcome message using LocalizationUI
        var welcomeMsg = new CurrencyChatMessage(
            LocalizationUI.AICurrency_WelcomeMessage.Translate(),
            false
        );
        
        ChatMessages.Add(welcomeMsg);
    }

    #endregion

    #region Load and Save Methods

    /// <summary>
    /// Rebuilds DisplayedCurrencies from the dialog's codes in their given order, then picks a row
    /// to drive the conversion.
    /// </summary>
    private async Task UpdateDisplayedCurrenciesAsync(List<string> selectedCodes)
    {
        try
        {
            // Clearing discards the old row objects. _currentBaseCurrency may still point at one
            // of them and is used below only for its code and Amount.
            DisplayedCurrencies.Clear();

            foreach (var code in selectedCodes)
            {
                // Codes not found in AllCurrencies are dropped, and a code listed twice produces
                // two rows.
                var currency = AllCurrencies.FirstOrDefault(c => c.Code == code);
                if (currency != null)
                {
                    var displayItem = InitializeCurrencyForDisplay(currency);
                    DisplayedCurrencies.Add(displayItem);
                }
            }

            // Re-attach the current base currency to maintain the recalculation chain
            if (_currentBaseCurrency != null && DisplayedCurrencies.Count > 0)
            {
                var attachedBase = DisplayedCurrencies.FirstOrDefault(c => c.Code == _currentBaseCurrency.Code);
                if (attachedBase != null)
                {
                    // The new row starts at "0", so the old base amount is copied across before
                    // recalculating. A base of 250 in EUR that stays in the list keeps 250 and the
                    // other rows are re-derived from it.
                    attachedBase.Amount = _currentBaseCurrency.Amount;
                    OnCurrencyAmountChanged(attachedBase);
                }
                else
                {
                    // If the old base currency was deselected, the first row becomes the base with
                    // a starting amount of 100.
                    var defaultBase = DisplayedCurrencies[0];
                    defaultBase.Amount = "100";
                    OnCurrencyAmountChanged(defaultBase);
                }
            }
            else if (DisplayedCurrencies.Count > 0)
            {
                // With no earlier base the same default of 100 goes into the first row. An empty
                // result leaves nothing to compute.
                var defaultBase = DisplayedCurrencies[0];
                defaultBase.Amount = "100";
                OnCurrencyAmountChanged(defaultBase);
            }

            // The method has no other awaits; this line keeps the async signature.
            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            ex.TrackError();
            // Logs and rethrows so the calling command reports the failure in its own status text.
            throw;
        }
    }

    /// <summary>
    /// Replaces the contents of AllCurrencies with what the service returns, keeping the same
    /// collection instance that bindings see.
    /// </summary>
    private async Task LoadAllCurrenciesAsync()
    {
        try
        {
            var currencies = await currencyService.GetAllCurrenciesAsync();

            // The list is cleared only after the fetch returns, so a failed fetch leaves the
            // previous list in place.
            AllCurrencies.Clear();
            foreach (var currency in currencies)
            {
                AllCurrencies.Add(currency);
            }
        }
        catch (Exception ex)
        {
            ex.TrackError();
            // Rethrown so LoadAsync's catch can find the list empty and retry.
            throw;
        }
    }

    /// <summary>
    /// Builds the initial rows from the saved codes, or from the defaults when settings are empty
    /// or cannot be read, and seeds the first row with 100.
    /// </summary>
    private async Task LoadDisplayedCurrenciesAsync()
    {
        try
        {
            var displayedCodes = GetDefaultDisplayedCurrencies();

            // Try to load from global settings
            try
            {
                // Any exception while reading settings is swallowed and the defaults stay in use.
                var savedCodes = AppGlobalSettings.AICurrencyDisplayedCodes;
                if (savedCodes != null && savedCodes.Count > 0)
                {
                    displayedCodes = savedCodes;
                }
            }
            catch { }

            DisplayedCurrencies.Clear();

            foreach (var code in displayedCodes)
            {
                var currency = AllCurrencies.FirstOrDefault(c => c.Code == code);
                if (currency != null)
                {
                    var displayItem = InitializeCurrencyForDisplay(currency);
                    DisplayedCurrencies.Add(displayItem);
                }
            }
            
            // Set up initial focused currency with 100 amount
            if (DisplayedCurrencies.Count > 0)
            {
                // Seeding 100 makes the page open with converted figures. With a first row at rate
                // 1 and another at rate 0.9, the second shows 90.00.
                DisplayedCurrencies[0].Amount = "100";
                OnCurrencyAmountChanged(DisplayedCurrencies[0]);
            }

            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            ex.TrackError();
            throw;
        }
    }

    private async Task LoadFrequentlyUsedAsync()
    {
        try
        {
            // Default frequently used currency codes
            var frequentlyUsedCodes = GetDefaultFrequentlyUsed();
            
            // Check if user has saved custom frequently used list
            try
            {
                var savedCodes = AppGlobalSettings.AICurrencyFrequentlyUsed;
                if (savedCodes != null && savedCodes.Count > 0)
                {
                    // A saved non-empty list fully replaces the defaults; it is not merged with
                    // them.
                    frequentlyUsedCodes = savedCodes;
                }
            }
            catch { }

            // Store frequently used codes
            FrequentlyUsedCodes = frequentlyUsedCodes;

            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            ex.TrackError();
            throw;
        }
    }

    /// <summary>
    /// Writes the displayed codes, the frequently used codes and the last selected code to app
    /// settings. Each write has its own try, so one failure does not stop the others, and unlike
    /// the loaders this method never rethrows. The page also calls it on every list selection
    /// change.
    /// </summary>
    public async Task SaveDisplayedCurrenciesAsync()
    {
        try
        {
            // Codes are saved in display order, which LoadDisplayedCurrenciesAsync restores.
            var codes = DisplayedCurrencies.Select(c => c.Code).ToList();

            // Save displayed currencies
            try
            {
                AppGlobalSettings.AICurrencyDisplayedCodes = codes;
            }
            catch { }

            // Save frequently used codes
            try
            {
                AppGlobalSettings.AICurrencyFrequentlyUsed = FrequentlyUsedCodes;
            }
            catch { }

            // Save last selected currency code if valid
            try
            {
                // An empty or null selection leaves the stored value unchanged.
                if (!string.IsNullOrEmpty(LastSelectedCurrencyCode))
                {
                    AppGlobalSettings.AICurrencyLastSelected = LastSelectedCurrencyCode;
                }
            }
            catch { }

            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            ex.TrackError();
        }
    }

    #endregion

    #region Lifecycle Methods

    /// <summary>
    /// Runs the startup sequence while the MakeBusy scope is held, reporting each step in
    /// StatusText. Any exception falls through to a recovery path in the catch block.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var op = customEvent.StartOp("AICurrencyPageViewModel_LoadAsync");
        using var busy = MakeBusy();
        try
        {
            StatusText = LocalizationUI.AICurrency_Initializing.Translate();

            // Step 1: Load exchange rates
            StatusText = LocalizationUI.AICurrency_Connecting.Translate();
            // A failed rate fetch does not stop loading. The page continues with whatever the
            // currency service returns for the master list.
            var ratesInfo = await currencyService.GetExchangeRatesAsync();

            if (ratesInfo != null && ratesInfo.IsSuccessful)
            {
                LastUpdateText = FormatLastUpdateTime(ratesInfo.LastUpdate);
                DataSourceText = $"{ratesInfo.DataSource} ({ratesInfo.Rates.Count} currencies)";
                StatusText = string.Format(LocalizationUI.AICurrency_LoadedRates.Translate(), ratesInfo.Rates.Count);
                XamarinExtension.AddUpdate(op, "rates_loaded", "true");
                XamarinExtension.AddUpdate(op, "currency_count", ratesInfo.Rates.Count.ToString());
            }
            else
            {
                LastUpdateText = LocalizationUI.AICurrency_FailedToLoad.Translate();
                DataSourceText = LocalizationUI.AICurrency_OfflineMode.Translate();
                StatusText = LocalizationUI.AICurrency_UsingCachedRates.Translate();
                XamarinExtension.AddUpdate(op, "rates_loaded", "false");
            }

            // Step 2: Load all currencies
            StatusText = LocalizationUI.AICurrency_LoadingDatabase.Translate();
            // Must finish before step 4, which looks up every displayed code in AllCurrencies.
            await LoadAllCurrenciesAsync();
            XamarinExtension.AddUpdate(op, "all_currencies_count", AllCurrencies.Count.ToString());

            // Step 3: Load preferences
            StatusText = LocalizationUI.AICurrency_LoadingPreferences.Translate();
            await LoadFrequentlyUsedAsync();
            XamarinExtension.AddUpdate(op, "frequently_used_count", FrequentlyUsedCodes.Count.ToString());

            // Step 4: Load displayed currencies
            StatusText = LocalizationUI.AICurrency_SettingUpList.Translate();
            await LoadDisplayedCurrenciesAsync();
            XamarinExtension.AddUpdate(op, "displayed_currencies_count", DisplayedCurrencies.Count.ToString());

            // Step 5: Load last selected currency
            try
            {
                // Read after the rows exist; the page uses it to restore the list selection.
                LastSelectedCurrencyCode = AppGlobalSettings.AICurrencyLastSelected;
            }
            catch { }

            // Step 6: Verify all exchange rates are valid
            if (!VerifyExchangeRates())
            {
                // Invalid rates end loading early. The ready text and the welcome message are
                // skipped.
                StatusText = LocalizationUI.AICurrency_InvalidRatesDetected.Translate();
                XamarinExtension.AddUpdate(op, "verification_failed", "true");
                return;
            }

            string pluralText = DisplayedCurrencies.Count == 1 ? LocalizationUI.AICurrency_Currency.Translate() : LocalizationUI.AICurrency_Currencies.Translate();
            StatusText = string.Format(LocalizationUI.AICurrency_ReadyWithCount.Translate(), DisplayedCurrencies.Count, pluralText);

            // Add welcome message from AI
            AddWelcomeMessage();

            XamarinExtension.AddUpdate(op, "success", "true");
        }
        catch (Exception ex)
        {
            ex.TrackError();
            XamarinExtension.AddUpdate(op, "error", ex.Message);

            // Reported first; the recovery steps below may overwrite it with a more specific
            // status.
            StatusText = string.Format(
                LocalizationUI.AICurrency_ErrorLoading.Translate(),
                ex.Message);
            
            // Attempt recovery: reload all currencies if they failed
            if (AllCurrencies.Count == 0)
            {
                // Recovery retries the master list only when it is empty. A second failure leaves
                // the page asking for a restart.
                StatusText = LocalizationUI.AICurrency_AttemptingRecovery.Translate();
                try
                {
                    await LoadAllCurrenciesAsync();
                }
                catch (Exception recoveryEx)
                {
                    recoveryEx.TrackError();
                    StatusText = LocalizationUI.AICurrency_PleaseRestart.Translate();
                    return;
                }
            }
            
            // Ensure displayed currencies are initialized
            if (DisplayedCurrencies.Count == 0 && AllCurrencies.Count > 0)
            {
                // When the failure left no rows displayed, they are rebuilt from the fixed
                // defaults and saved settings are ignored.
                StatusText = LocalizationUI.AICurrency_LoadingDefaults.Translate();
                var displayedCodes = GetDefaultDisplayedCurrencies();
                foreach (var code in displayedCodes)
                {
                    var currency = AllCurrencies.FirstOrDefault(c => c.Code == code);
                    if (currency != null)
                    {
                        var displayItem = InitializeCurrencyForDisplay(currency);
                        DisplayedCurrencies.Add(displayItem);
                    }
                }
                
                // Set up initial focused currency after recovery
                if (DisplayedCurrencies.Count > 0)
                {
                    // Uses the same 100 seed as the normal path, so the recovered page also opens
                    // with computed amounts.
                    DisplayedCurrencies[0].Amount = "100";
                    OnCurrencyAmountChanged(DisplayedCurrencies[0]);
                    StatusText = string.Format(LocalizationUI.AICurrency_LoadedWithDefaults.Translate(), DisplayedCurrencies.Count);
                }
                else
                {
                    StatusText = LocalizationUI.AICurrency_UnableToLoadAny.Translate();
                }
            }
        }
    }

    #endregion
}
