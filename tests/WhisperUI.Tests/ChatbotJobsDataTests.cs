using System.Net.Http;
using System.Text;
using WhisperUI.Models;
using WhisperUI.Services;
using Xunit;
using static WhisperUI.Tests.ChatbotJobsTests;

namespace WhisperUI.Tests;

/// <summary>AI currency (rates, conversion between rows, chat) and AI cocktails (shipped data, search, chat).</summary>
[Collection(StandInServerCollection.Name)]
public class ChatbotJobsDataTests
{
    readonly StandInServerFixture fixture;

    public ChatbotJobsDataTests(StandInServerFixture fixture) => this.fixture = fixture;

    [Fact]
    public async Task Currency_TakesRatesFromTheSecondApiConvertsBetweenRowsAndChats()
    {
        using (var client = new HttpClient())
        {
            // Rates per 1 USD: 10 USD gives 5.00 EUR at 0.5 and 2.50 GBP at 0.25.
            var rates = new StringContent("{\"date\":\"2025-01-01\",\"usd\":{\"usd\":1,\"eur\":0.5,\"gbp\":0.25}}", Encoding.UTF8);
            (await client.PutAsync(fixture.BaseUrl + "/api/cache/usd-rates.json", rates)).EnsureSuccessStatusCode();
        }
        Start("AICurrency", fixture.BaseUrl);
        // The main URL does not answer, so the rates must come from the fallback.
        AppGlobalSettings.CurrencyApiUrl = DeadHost + "/usd.json";
        AppGlobalSettings.CurrencyApiFallbackUrl = fixture.BaseUrl + "/api/cache/usd-rates.json";
        AppGlobalSettings.AICurrencyDisplayedCodes = null;
        var vm = IOC.Container.GetInstance<AICurrencyPageViewModel>();
        await vm.LoadAsync();

        var usd = vm.DisplayedCurrencies.First(c => c.Code == "USD");
        usd.Amount = "10";
        var eur = vm.DisplayedCurrencies.First(c => c.Code == "EUR");
        var gbp = vm.DisplayedCurrencies.First(c => c.Code == "GBP");
        vm.UserMessage = "Is the euro cheap today?";
        vm.SendMessageCommand.Execute(null);
        await Until(() => vm.ChatMessages.Count == 3);   // the welcome, the question, the answer

        Assert.Equal(("5.00", "2.50"), (eur.Amount, gbp.Amount));
        usd.Amount = "10/0.5";   // dividing by a fraction is not dividing by zero
        // 10/0.5 is 20 USD, which at 0.5 is 10.00 EUR.
        Assert.Equal("10.00", eur.Amount);
        Assert.StartsWith("Answer to: Is the euro cheap today?", vm.ChatMessages[2].Content);
    }

    [Fact]
    public async Task Currency_UsesTheBuiltInTableOfflineAndRefusesAnUnknownCode()
    {
        Start("AICurrency", fixture.BaseUrl);
        AppGlobalSettings.CurrencyApiUrl = DeadHost + "/usd.json";
        AppGlobalSettings.CurrencyApiFallbackUrl = DeadHost + "/fallback.json";
        var rates = (ExchangeRateService)IOC.Container.GetInstance<ICurrencyService>();

        var info = await rates.GetExchangeRatesAsync();

        Assert.False(info.IsSuccessful);
        // Both URLs fail, so 100 USD to 92 EUR comes from the built-in table, checked to 6 decimal
        // places.
        Assert.Equal(92, await rates.ConvertCurrencyAsync(100, "USD", "EUR"), 6);
        await Assert.ThrowsAsync<ArgumentException>(() => rates.ConvertCurrencyAsync(1, "USD", "XYZ"));
    }

    [Fact]
    public async Task Cocktails_LoadsTheShippedCardsSearchesAndChatsAboutOne()
    {
        // Links the repository's cocktail cards into the install folder the app loads them from.
        InstallFolder.LinkProgram("cocktail/outputs", Path.Combine(StandInServerFixture.RepoRoot, "resources.shared", "cocktail", "outputs"));
        Start("AICocktailsEssentials", fixture.BaseUrl);
        var vm = IOC.Container.GetInstance<AICocktailsEssentialsPageViewModel>();
        await vm.LoadAsync();

        vm.SearchText = "negroni";
        await Until(() => vm.FilteredCocktails.Count == 1);
        vm.SelectedCocktail = vm.FilteredCocktails[0];
        vm.UserMessage = "What can replace Campari?";
        vm.SendMessageCommand.Execute(null);
        await Until(() => vm.ChatMessages.Count == 2);

        Assert.Equal(new[] { "negroni", "tom_collins" }, vm.AllCocktails.Select(c => c.Id).OrderBy(i => i));
        Assert.Equal(3, vm.SelectedCocktail.Ingredients.Count);
        Assert.Matches(@"(?s)^Answer to: .*What can replace Campari\?", vm.ChatMessages[1].Content);

        vm.SearchText = "";
        vm.SearchText = "tom";
        vm.SearchText = "";   // typed quickly: the earlier search, still fading out, must not come back
        // 500 ms gives a stale search time to land before the count is read.
        await Task.Delay(500);
        Assert.Equal(2, vm.FilteredCocktails.Count);
    }
}
