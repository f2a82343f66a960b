/*
 * Keeps an in-memory table of fiat currencies, cryptocurrencies and two precious metals, each with
 * a rate relative to USD. The constructor seeds the table with fixed rates, and
 * GetExchangeRatesAsync overwrites them in place when a download succeeds. The download tries the
 * primary URL, then the fallback URL, reads the numeric entries under the root "usd" object, and
 * copies each matching code onto the stored rows. A successful result is reused for one hour. On
 * failure the caller gets the last successful result or, before any success, the current table
 * marked offline. Conversion reads the shared rows directly, while listing, lookup and search
 * return fresh copies with Amount reset to "0".
 */
namespace WhisperUI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using WhisperUI.Models;


public class ExchangeRateService : ICurrencyService
{
    /// <summary>
    /// Keyed by uppercase code with the default case-sensitive comparer. A successful fetch changes
    /// these rows in place, so conversion always uses the latest applied rates.
    /// </summary>
    private readonly Dictionary<string, CurrencyRowItem> currencyDatabase;
    /// <summary>
    /// Stays null until the first successful fetch. Together with lastFetchTime it drives the
    /// one-hour cache check, and CreateErrorResponse falls back to it.
    /// </summary>
    private ExchangeRateInfo lastUpdateInfo;
    private DateTime lastFetchTime;
    private static string API_URL => AppGlobalSettings.CurrencyApiUrl;
    private static string API_URL_FALLBACK => AppGlobalSettings.CurrencyApiFallbackUrl;
    private readonly TimeSpan cacheExpiration = TimeSpan.FromHours(1);

    public ExchangeRateService()
    {
        currencyDatabase = new Dictionary<string, CurrencyRowItem>();
        // Seeding here lets conversion and search work before any network call, using the built-in
        // rates.
        InitializeCurrencyDatabase();
    }

    /// <summary>
    /// Builds a package-relative ms-appx URI under the flags/32 folder. Names in the map are
    /// translated to the image file name and all others are used verbatim: "Russia" becomes
    /// .../Russian Federation.png and "Japan" becomes .../Japan.png. A blank name gives null.
    /// </summary>
    private string GetFlagPath(string countryName)
    {
        if (string.IsNullOrWhiteSpace(countryName))
        {
            return null;
        }

        var flagMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "United States", "United States of America (USA)" },
            { "United Kingdom", "United Kingdom(Great Britain)" },
            { "European Union", "European Union" },
            { "South Korea", "South Korea" },
            { "Czech Republic", "Czech Republic" },
            { "New Zealand", "New Zealand" },
            { "South Africa", "South Africa" },
            { "Saudi Arabia", "Saudi Arabia" },
            { "United Arab Emirates", "United Arab Emirates" },
            { "Russia", "Russian Federation" },
            { "Vietnam", "Viet Nam" }
        };

        string flagFileName = flagMappings.ContainsKey(countryName) ? flagMappings[countryName] : countryName;

        return $"ms-appx:///flags/32/{flagFileName}.png";
    }

    private void InitializeCurrencyDatabase()
    {
        // All rows share USD as the base, with USD at 1.0, and ConvertCurrencyAsync depends on
        // that common base.
        AddCurrency("USD", "US Dollar", "$", "United States", 1.0);
        AddCurrency("EUR", "Euro", "€", "European Union", 0.92);
        AddCurrency("GBP", "British Pound", "£", "United Kingdom", 0.79);
        AddCurrency("JPY", "Japanese Yen", "¥", "Japan", 149.50);
        AddCurrency("CNY", "Chinese Yuan", "¥", "China", 7.24);
        AddCurrency("HKD", "Hong Kong Dollar", "HK$", "Hong Kong", 7.83);
        AddCurrency("AUD", "Australian Dollar", "A$", "Australia", 1.52);
        AddCurrency("NZD", "New Zealand Dollar", "NZ$", "New Zealand", 1.64);
        AddCurrency("MYR", "Malaysian Ringgit", "RM", "Malaysia", 4.72);
        AddCurrency("SGD", "Singapore Dollar", "S$", "Singapore", 1.34);
        AddCurrency("KRW", "Korean Won", "₩", "South Korea", 1325.50);
        AddCurrency("INR", "Indian Rupee", "₹", "India", 83.12);
        AddCurrency("THB", "Thai Baht", "฿", "Thailand", 35.20);
        AddCurrency("PHP", "Philippine Peso", "₱", "Philippines", 56.50);
        AddCurrency("IDR", "Indonesian Rupiah", "Rp", "Indonesia", 15680.00);
        AddCurrency("VND", "Vietnamese Dong", "₫", "Vietnam", 24500.00);
        AddCurrency("TWD", "Taiwan Dollar", "NT$", "Taiwan", 31.50);
        AddCurrency("CHF", "Swiss Franc", "CHF", "Switzerland", 0.88);
        AddCurrency("SEK", "Swedish Krona", "kr", "Sweden", 10.35);
        AddCurrency("NOK", "Norwegian Krone", "kr", "Norway", 10.65);
        AddCurrency("DKK", "Danish Krone", "kr", "Denmark", 6.85);
        AddCurrency("PLN", "Polish Zloty", "zł", "Poland", 4.05);
        AddCurrency("CZK", "Czech Koruna", "Kč", "Czech Republic", 22.80);
        AddCurrency("HUF", "Hungarian Forint", "Ft", "Hungary", 360.00);
        AddCurrency("RON", "Romanian Leu", "lei", "Romania", 4.55);
        AddCurrency("CAD", "Canadian Dollar", "C$", "Canada", 1.36);
        AddCurrency("MXN", "Mexican Peso", "MX$", "Mexico", 17.05);
        AddCurrency("BRL", "Brazilian Real", "R$", "Brazil", 4.95);
        AddCurrency("ARS", "Argentine Peso", "$", "Argentina", 350.00);
        AddCurrency("CLP", "Chilean Peso", "$", "Chile", 890.00);
        AddCurrency("COP", "Colombian Peso", "$", "Colombia", 3950.00);
        AddCurrency("AED", "UAE Dirham", "د.إ", "United Arab Emirates", 3.67);
        AddCurrency("SAR", "Saudi Riyal", "﷼", "Saudi Arabia", 3.75);
        AddCurrency("ZAR", "South African Rand", "R", "South Africa", 18.65);
        AddCurrency("EGP", "Egyptian Pound", "£", "Egypt", 30.90);
        AddCurrency("ILS", "Israeli Shekel", "₪", "Israel", 3.65);
        AddCurrency("TRY", "Turkish Lira", "₺", "Turkey", 32.50);
        AddCurrency("RUB", "Russian Ruble", "₽", "Russia", 91.50);
        AddCurrency("PKR", "Pakistani Rupee", "₨", "Pakistan", 279.00);
        AddCurrency("BDT", "Bangladeshi Taka", "৳", "Bangladesh", 109.00);

        // IsCrypto is what puts these rows in the crypto group and keeps them out of the fiat
        // group in search and fetch filters.
        AddCrypto("BTC", "Bitcoin", "₿", 43250.00);
        AddCrypto("ETH", "Ethereum", "Ξ", 2280.00);
        AddCrypto("USDT", "Tether", "₮", 1.00);
        AddCrypto("USDC", "USD Coin", "$", 1.00);
        AddCrypto("BNB", "Binance Coin", "BNB", 310.00);
        AddCrypto("XRP", "Ripple", "XRP", 0.52);
        AddCrypto("ADA", "Cardano", "₳", 0.38);
        AddCrypto("DOGE", "Dogecoin", "Ð", 0.08);
        AddCrypto("SOL", "Solana", "◎", 98.50);
        AddCrypto("MATIC", "Polygon", "MATIC", 0.75);

        // Metals also have IsCrypto false, so the search and fetch filters tell them apart from
        // fiat only by the codes XAU and XAG. Another metal code would need those filters
        // extended.
        AddPreciousMetal("XAU", "Gold", "Au", 0.000235);
        AddPreciousMetal("XAG", "Silver", "Ag", 0.019200);
    }

    private void AddCurrency(string code, string name, string symbol, string country, double rateToUSD)
    {
        // Indexer assignment means a repeated code replaces the earlier row instead of throwing.
        currencyDatabase[code] = new CurrencyRowItem
        {
            Code = code,
            Name = name,
            Symbol = symbol,
            Country = country,
            ExchangeRate = rateToUSD,
            IsCrypto = false,
            FlagPath = GetFlagPath(country),
            Amount = "0"
        };
    }

    private void AddCrypto(string code, string name, string symbol, double rateToUSD)
    {
        currencyDatabase[code] = new CurrencyRowItem
        {
            Code = code,
            Name = name,
            Symbol = symbol,
            Country = "Cryptocurrency",
            ExchangeRate = rateToUSD,
            IsCrypto = true,
            FlagPath = null,
            Amount = "0"
        };
    }

    private void AddPreciousMetal(string code, string name, string symbol, double pricePerOunce)
    {
        currencyDatabase[code] = new CurrencyRowItem
        {
            Code = code,
            Name = name,
            Symbol = symbol,
            Country = "Precious Metal",
            ExchangeRate = pricePerOunce,
            IsCrypto = false,
            FlagPath = null,
            Amount = "0"
        };
    }

    public async Task<List<CurrencyRowItem>> GetAllCurrenciesAsync()
    {
        // Returns copies, so callers can edit Amount without touching the shared rows. Nothing is
        // awaited, so the task completes synchronously.
        return currencyDatabase.Values.Select(c => new CurrencyRowItem
        {
            Code = c.Code,
            Name = c.Name,
            Symbol = c.Symbol,
            Country = c.Country,
            ExchangeRate = c.ExchangeRate,
            IsCrypto = c.IsCrypto,
            FlagPath = c.FlagPath,
            Amount = "0"
        }).ToList();
    }

    public async Task<ExchangeRateInfo> GetExchangeRatesAsync()
    {
        // Within one hour of the last success, this returns a new info object that shares the
        // stored Rates dictionary and has " (cached)" appended to the source. For example, a fetch
        // at 10:00 is reused at 10:59, but a call at 11:00 goes to the network.
        if (lastUpdateInfo != null && (DateTime.Now - lastFetchTime) < cacheExpiration)
        {
            return new ExchangeRateInfo
            {
                LastUpdate = lastFetchTime,
                DataSource = lastUpdateInfo.DataSource + " (cached)",
                IsSuccessful = true,
                Rates = lastUpdateInfo.Rates
            };
        }

        try
        {
            string jsonResponse = null;

            try
            {
                // A null body is turned into an exception, so it takes the same path to the
                // fallback URL as a network failure.
                jsonResponse = await API_URL.GetUrlStringAsync() ?? throw new HttpRequestException("No answer from " + API_URL);
            }
            catch (Exception ex)
            {
                ex.TrackError();
                try
                {
                    jsonResponse = await API_URL_FALLBACK.GetUrlStringAsync() ?? throw new HttpRequestException("No answer from " + API_URL_FALLBACK);
                }
                catch (Exception fallbackEx)
                {
                    fallbackEx.TrackError();
                    // Both primary and fallback failed
                    return CreateErrorResponse("Network error: Unable to connect to exchange rate service. Please check your internet connection.");
                }
            }

            // Only an empty string can reach this check, because a null body was already turned
            // into an exception above.
            if (string.IsNullOrEmpty(jsonResponse))
            {
                return CreateErrorResponse("Server returned empty response");
            }

            // Malformed JSON, a non-object root, or a non-object "usd" value throws here or in the
            // loop below and ends in the outer catch.
            var rootElement = JsonSerializer.Deserialize<JsonElement>(jsonResponse);

            if (!rootElement.TryGetProperty("usd", out var ratesObject))
            {
                return CreateErrorResponse("API format error: Response missing expected data structure");
            }

            var rates = new Dictionary<string, double>();

            foreach (var property in ratesObject.EnumerateObject())
            {
                // Codes are uppercased to match the table keys, so "eur" becomes "EUR".
                // Non-numeric values are skipped. Codes absent from the table stay in the returned
                // Rates but change no row.
                var code = property.Name.ToUpper();
                var rateElement = property.Value;

                if (rateElement.ValueKind == JsonValueKind.Number)
                {
                    rates[code] = rateElement.GetDouble();
                }
            }

            // Apply rates to all currency types
            foreach (var currency in currencyDatabase.Values.Where(c => !c.IsCrypto && c.Code != "XAU" && c.Code != "XAG"))
            {
                // A row whose code is missing from the response keeps its previous rate, whether
                // seeded or from an earlier fetch.
                if (rates.ContainsKey(currency.Code))
                {
                    currency.ExchangeRate = rates[currency.Code];
                }
            }

            foreach (var currency in currencyDatabase.Values.Where(c => c.IsCrypto))
            {
                if (rates.ContainsKey(currency.Code))
                {
                    currency.ExchangeRate = rates[currency.Code];
                }
            }

            // Store them directly as the API provides them
            if (rates.ContainsKey("XAU"))
            {
                currencyDatabase["XAU"].ExchangeRate = rates["XAU"];
            }

            if (rates.ContainsKey("XAG"))
            {
                currencyDatabase["XAG"].ExchangeRate = rates["XAG"];
            }

            // The timestamp is set only after the rows are updated, so a response that fails to
            // parse leaves the cache window as it was.
            lastFetchTime = DateTime.Now;
            lastUpdateInfo = new ExchangeRateInfo
            {
                LastUpdate = lastFetchTime,
                DataSource = "Free Currency API (fawazahmed0)",
                IsSuccessful = true,
                Rates = rates
            };

            return lastUpdateInfo;
        }
        catch (Exception ex)
        {
            ex.TrackError();
            return CreateErrorResponse($"API Error: {ex.Message}");
        }
    }

    /// <summary>
    /// Once any fetch has succeeded, the stored result is returned as is. In that case errorMessage
    /// is not passed on and IsSuccessful stays true. Before that, the offline result carries a
    /// snapshot of the current table rates.
    /// </summary>
    private ExchangeRateInfo CreateErrorResponse(string errorMessage)
    {
        if (lastUpdateInfo != null)
        {
            return lastUpdateInfo;
        }

        return new ExchangeRateInfo
        {
            LastUpdate = DateTime.Now,
            DataSource = "Offline",
            IsSuccessful = false,
            ErrorMessage = errorMessage,
            Rates = currencyDatabase.ToDictionary(x => x.Key, x => x.Value.ExchangeRate)
        };
    }

    public async Task<double> ConvertCurrencyAsync(double amount, string fromCurrency, string toCurrency)
    {
        // Codes are matched case-sensitively here, unlike in GetCurrencyByCodeAsync, so "eur" is
        // rejected.
        if (!currencyDatabase.ContainsKey(fromCurrency) || !currencyDatabase.ContainsKey(toCurrency))
        {
            throw new ArgumentException($"Unsupported currency: {fromCurrency} or {toCurrency}");
        }

        double fromRate = currencyDatabase[fromCurrency].ExchangeRate;
        double toRate = currencyDatabase[toCurrency].ExchangeRate;

        // Converts through the USD base. For example, 100 EUR to GBP with the seed rates is 100 /
        // 0.92 * 0.79 ≈ 85.87.
        var result = amount / fromRate * toRate;
        return await Task.FromResult(result);
    }

    public async Task<CurrencyRowItem> GetCurrencyByCodeAsync(string currencyCode)
    {
        // The code is uppercased before lookup, and an unknown code yields null rather than an
        // exception.
        if (currencyDatabase.TryGetValue(currencyCode.ToUpper(), out var currency))
        {
            return new CurrencyRowItem
            {
                Code = currency.Code,
                Name = currency.Name,
                Symbol = currency.Symbol,
                Country = currency.Country,
                ExchangeRate = currency.ExchangeRate,
                IsCrypto = currency.IsCrypto,
                FlagPath = currency.FlagPath,
                Amount = "0"
            };
        }

        return await Task.FromResult<CurrencyRowItem>(null);
    }

    public async Task<CurrencySearchResult> SearchCurrenciesAsync(string searchTerm)
    {
        var result = new CurrencySearchResult();

        var allCurrencies = await GetAllCurrenciesAsync();

        // A blank term returns every row, split into the same three groups as a filtered search.
        if (string.IsNullOrWhiteSpace(searchTerm))
        {
            result.FiatCurrencies = allCurrencies.Where(c => !c.IsCrypto && c.Code != "XAU" && c.Code != "XAG").ToList();
            result.Cryptocurrencies = allCurrencies.Where(c => c.IsCrypto).ToList();
            result.PreciousMetals = allCurrencies.Where(c => c.Code == "XAU" || c.Code == "XAG").ToList();
        }
        else
        {
            // Code, name and country are compared in lower case, but symbols are checked against
            // the lowered term as written, so "¥" finds JPY and CNY. Searching "crypto" returns
            // every crypto row through its Country value.
            var term = searchTerm.ToLower();
            var filtered = allCurrencies.Where(c =>
                c.Code.ToLower().Contains(term) ||
                c.Name.ToLower().Contains(term) ||
                c.Country.ToLower().Contains(term) ||
                c.Symbol.Contains(term)).ToList();

            result.FiatCurrencies = filtered.Where(c => !c.IsCrypto && c.Code != "XAU" && c.Code != "XAG").ToList();
            result.Cryptocurrencies = filtered.Where(c => c.IsCrypto).ToList();
            result.PreciousMetals = filtered.Where(c => c.Code == "XAU" || c.Code == "XAG").ToList();
        }

        return result;
    }

    public ExchangeRateInfo GetLastUpdateInfo()
    {
        // Null until the first successful fetch.
        return lastUpdateInfo;
    }
}
