/*
 * Models for the currency converter. CurrencyRowItem is a bindable row whose properties raise
 * change notifications through Set. Its Amount setter also turns typed text, including simple
 * arithmetic, into NumericValue and then notifies AmountChanged. The remaining classes are plain
 * data holders for rate results, grouped search results and detected amounts, plus an empty
 * subclass, CurrencyItem.
 */
using System;
using System.Text.RegularExpressions;
using dalnefen.Toolkit14;

namespace WhisperUI.Models;

/// <summary>
/// Unified item view model for currency converter
/// </summary>
public class CurrencyRowItem : ViewModelBase
{
    private string _code;
    public string Code
    {
        get => _code;
        set => Set(ref _code, value);
    }
    
    private string _name;
    public string Name
    {
        get => _name;
        set => Set(ref _name, value);
    }
    
    private string _symbol;
    public string Symbol
    {
        get => _symbol;
        set => Set(ref _symbol, value);
    }
    
    private string _country;
    public string Country
    {
        get => _country;
        set => Set(ref _country, value);
    }
    
    private string _flagPath;
    public string FlagPath
    {
        get => _flagPath;
        set => Set(ref _flagPath, value);
    }
    
    private double _exchangeRate;
    public double ExchangeRate
    {
        get => _exchangeRate;
        set => Set(ref _exchangeRate, value);
    }
    
    private bool _isCrypto;
    public bool IsCrypto
    {
        get => _isCrypto;
        set => Set(ref _isCrypto, value);
    }
    
    private string _amount;
    public string Amount
    {
        get => _amount;
        set
        {
            Set(ref _amount, value);
            // NumericValue is computed after Set, and AmountChanged fires on every assignment
            // whether or not Set reported a change.
            _numericValue = EvaluateExpression(value);
            AmountChanged?.Invoke(this);
        }
    }
    
    private double _numericValue;
    /// <summary>
    /// Read-only; it changes only through the Amount setter.
    /// </summary>
    public double NumericValue
    {
        get => _numericValue;
    }
    
    /// <summary>
    /// Returned whenever the input is incomplete or cannot be evaluated, so the number does not
    /// jump while the user types; blank input resets it to 0.
    /// </summary>
    private double _lastValidValue = 0; // 保存最後一個有效值
    
    /// <summary>
    /// 評估表達式並返回計算結果
    /// 支持加減乘除運算，例如：1+2, 10-5, 3*4, 12/3
    /// </summary>
    private double EvaluateExpression(string input)
    {
        // For example, "1,200+300" is cleaned to "1200+300", has an operator, passes the character
        // check, and Compute returns 1500. "12+" ends with an operator, so the last valid value is
        // returned unchanged.
        if (string.IsNullOrWhiteSpace(input))
        {
            _lastValidValue = 0;
            return 0;
        }
        
        try
        {
            // 移除千位分隔符和空格
            string cleaned = input.Replace(",", "").Replace(" ", "").Trim();
            
            // 如果輸入以運算符結尾，返回上一個有效值（保持穩定）
            if (cleaned.EndsWith("+") || cleaned.EndsWith("-") || cleaned.EndsWith("*") || cleaned.EndsWith("/") || cleaned.EndsWith("."))
            {
                return _lastValidValue; // 返回上一個有效值，避免跳動
            }
            
            // 檢查是否包含算術運算符
            bool hasOperator = cleaned.Contains("+") || 
                              cleaned.Contains("*") || 
                              cleaned.Contains("/") ||
                              (cleaned.Contains("-") && cleaned.IndexOf('-') > 0);
            
            if (hasOperator)
            {
                // 只允許數字和基本運算符
                if (!Regex.IsMatch(cleaned, @"^[\d+\-*/.()]+$"))
                {
                    // 嘗試直接解析
                    if (double.TryParse(cleaned, out double parsed))
                    {
                        _lastValidValue = parsed;
                        return parsed;
                    }
                    return _lastValidValue; // 解析失敗，返回上一個有效值
                }
                
                // 防止除零
                if (Regex.IsMatch(cleaned, @"/0+(\.0*)?(?![\d.])")) 
                {
                    return _lastValidValue;
                }
                
                // 使用 DataTable.Compute 進行安全的數學表達式計算
                var dt = new System.Data.DataTable();
                // Compute may return an integer or a decimal, so the result is read back through
                // its string form.
                var result = dt.Compute(cleaned, null);
                
                if (result != null && double.TryParse(result.ToString(), out double value))
                {
                    _lastValidValue = value; // 保存有效值
                    return value;
                }
            }
            
            // 最後嘗試直接解析為雙精度數
            if (double.TryParse(cleaned, out double directValue))
            {
                _lastValidValue = directValue; // 保存有效值
                return directValue;
            }
            
            return _lastValidValue; // 所有解析嘗試都失敗，返回上一個有效值
        }
        catch
        {
            // 計算失敗時嘗試直接解析原始輸入
            if (double.TryParse(input?.Replace(",", ""), out double fallback))
            {
                _lastValidValue = fallback;
                return fallback;
            }
            return _lastValidValue; // 返回上一個有效值
        }
    }
    
    private bool _isFrequentlyUsed;
    public bool IsFrequentlyUsed
    {
        get => _isFrequentlyUsed;
        set => Set(ref _isFrequentlyUsed, value);
    }
    
    // Selection state for UI
    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }
    
    // Callback for value changes
    public Action<CurrencyRowItem>? AmountChanged { get; set; }
    
    // Computed properties
    public string DisplayName => $"{Code} · {Name}";
    public string FullName => $"{Name} ({Country})";
    /// <summary>
    /// XAU and XAG count as precious metals only when IsCrypto is false; crypto takes precedence.
    /// </summary>
    public string Category => IsCrypto ? "Cryptocurrency" : 
                              Code == "XAU" || Code == "XAG" ? "Precious Metals" : 
                              "Fiat Currency";
    /// <summary>
    /// HasFlag and ShowSymbolFallback are always opposites, both decided by whether FlagPath is
    /// empty.
    /// </summary>
    public bool HasFlag => !string.IsNullOrEmpty(FlagPath);
    public bool ShowSymbolFallback => string.IsNullOrEmpty(FlagPath);
}

/// <summary>
/// Exchange rate information from API
/// </summary>
public class ExchangeRateInfo
{
    /// <summary>
    /// Starts as an empty dictionary, so Rates is non-null unless something assigns null.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, double> Rates { get; set; } = new();
    public DateTime LastUpdate { get; set; }
    public string DataSource { get; set; }
    public bool IsSuccessful { get; set; }
    public string? ErrorMessage { get; set; }
}

/// <summary>
/// Unified search result data structure
/// </summary>
public class CurrencySearchResult
{
    /// <summary>
    /// All four groups start as empty lists.
    /// </summary>
    public System.Collections.Generic.List<CurrencyRowItem> FrequentlyUsed { get; set; } = new();
    public System.Collections.Generic.List<CurrencyRowItem> FiatCurrencies { get; set; } = new();
    public System.Collections.Generic.List<CurrencyRowItem> Cryptocurrencies { get; set; } = new();
    public System.Collections.Generic.List<CurrencyRowItem> PreciousMetals { get; set; } = new();
}

/// <summary>
/// Result of currency value detection
/// </summary>
public class CurrencyDetectionResult
{
    public string? Amount { get; set; }
    public string? Currency { get; set; }
    public string? CurrencySymbol { get; set; }
    public double Confidence { get; set; }
    public string? RawText { get; set; }
}

/// <summary>
/// Adds no members; it behaves exactly as CurrencyRowItem.
/// </summary>
public class CurrencyItem : CurrencyRowItem
{
    // Empty class that inherits from CurrencyRowItem
}
