/*
 * Holds the state of a currency picker dialog, splitting a master list by search text into
 * frequent, fiat and crypto lists while keeping a pending set of chosen codes apart from the
 * caller's displayed codes. Callers assign AllCurrencies, DisplayedCurrencyCodes and
 * FrequentlyUsedCodes and then call Initialize, which seeds the pending set and builds the lists.
 * Each SearchText change rebuilds the lists. ToggleCurrency edits both the pending set and the
 * row's flag, and GetSelectedCurrencyCodes reads the result back. A frequent row can also sit in
 * the fiat or crypto list as the same object, so its IsSelected flag is shared.
 */
using System.Collections.ObjectModel;
using dalnefen.Toolkit14;
using WhisperUI.Models;

namespace WhisperUI;

public class CurrencySelectionDialogViewModel : ViewModelBase
{
    // All available currencies
    public ObservableCollection<CurrencyRowItem> AllCurrencies { get; set; }

    // Search text
    private string _searchText = "";
    public string SearchText
    {
        get => _searchText;
        set
        {
            // The value is stored before filtering so that FilterCurrencies reads the new text;
            // the lists are rebuilt on every assignment.
            Set(ref _searchText, value);
            FilterCurrencies();
        }
    }

    // Currently selected currencies (for the main window)
    public List<string> DisplayedCurrencyCodes { get; set; } = [];

    // Frequently used currencies
    public List<string> FrequentlyUsedCodes { get; set; } = [];

    // Filtered lists
    private ObservableCollection<CurrencyRowItem> _frequentlyUsedCurrencies = [];
    public ObservableCollection<CurrencyRowItem> FrequentlyUsedCurrencies
    {
        get => _frequentlyUsedCurrencies;
        set => Set(ref _frequentlyUsedCurrencies, value);
    }

    private ObservableCollection<CurrencyRowItem> _fiatCurrencies = [];
    public ObservableCollection<CurrencyRowItem> FiatCurrencies
    {
        get => _fiatCurrencies;
        set => Set(ref _fiatCurrencies, value);
    }

    private ObservableCollection<CurrencyRowItem> _cryptoCurrencies = [];
    public ObservableCollection<CurrencyRowItem> CryptoCurrencies
    {
        get => _cryptoCurrencies;
        set => Set(ref _cryptoCurrencies, value);
    }

    // Temporary selection (before user confirms)
    private HashSet<string> _selectedCodes = [];

    public CurrencySelectionDialogViewModel()
    {
        UseLocalDispather = true;
    }

    public void Initialize()
    {
        // Load currently displayed currencies as selected
        _selectedCodes.Clear();
        foreach (string code in DisplayedCurrencyCodes)
        {
            _selectedCodes.Add(code);
        }

        FilterCurrencies();
    }

    private void FilterCurrencies()
    {
        // Until AllCurrencies is assigned, this returns and leaves the three lists as they were.
        if (AllCurrencies == null) return;

        // The text is lower-cased once and each field is lower-cased per row, so matching ignores
        // case. Empty text keeps every row, while "us" keeps USD and any row whose name or country
        // contains "us".
        string searchLower = SearchText?.ToLower() ?? "";
        List<CurrencyRowItem> filtered = AllCurrencies.Where(c =>
            string.IsNullOrEmpty(searchLower) ||
            c.Code.ToLower().Contains(searchLower) ||
            c.Name.ToLower().Contains(searchLower) ||
            c.Country.ToLower().Contains(searchLower)
        ).ToList();

        // Frequently used: filtered currencies whose code is a frequent code
        FrequentlyUsedCurrencies.Clear();
        foreach (CurrencyRowItem currency in filtered.Where(c => FrequentlyUsedCodes.Contains(c.Code)))
        {
            // The flag is reset from the pending set on each rebuild, so rows shown again after a
            // search reflect toggles made while they were hidden.
            currency.IsSelected = _selectedCodes.Contains(currency.Code);
            FrequentlyUsedCurrencies.Add(currency);
        }

        // Fiat currencies (excluding precious metals XAU/XAG)
        FiatCurrencies.Clear();
        // XAU and XAG are kept out of the fiat list; unless they are marked crypto or frequent,
        // they appear in no list at all.
        foreach (CurrencyRowItem currency in filtered.Where(c => !c.IsCrypto && c.Code != "XAU" && c.Code != "XAG").OrderBy(c => c.Code))
        {
            currency.IsSelected = _selectedCodes.Contains(currency.Code);
            FiatCurrencies.Add(currency);
        }

        // Crypto currencies
        CryptoCurrencies.Clear();
        foreach (CurrencyRowItem currency in filtered.Where(c => c.IsCrypto).OrderBy(c => c.Code))
        {
            currency.IsSelected = _selectedCodes.Contains(currency.Code);
            CryptoCurrencies.Add(currency);
        }
    }

    public bool IsCurrencySelected(CurrencyRowItem currency)
    {
        return _selectedCodes.Contains(currency.Code);
    }

    public void ToggleCurrency(CurrencyRowItem currency)
    {
        // The set and the row flag change together, which keeps later rebuilds and
        // IsCurrencySelected consistent with what the row shows.
        if (_selectedCodes.Contains(currency.Code))
        {
            _selectedCodes.Remove(currency.Code);
            currency.IsSelected = false;
        }
        else
        {
            _selectedCodes.Add(currency.Code);
            currency.IsSelected = true;
        }
    }

    public List<string> GetSelectedCurrencyCodes()
    {
        // Preserve order: frequent codes first, then other currencies
        List<string> result = [];

        foreach (string code in FrequentlyUsedCodes)
        {
            if (_selectedCodes.Contains(code))
            {
                result.Add(code);
            }
        }

        // For example, frequent [EUR, USD] and selected {USD, BTC, EUR} give EUR, USD and then
        // BTC. Codes that are not frequent follow in the set's enumeration order, which HashSet
        // does not define.
        foreach (string code in _selectedCodes)
        {
            if (!result.Contains(code))
            {
                result.Add(code);
            }
        }

        return result;
    }
}
