/*
 * Wraps a store add-on offer for display and purchase: Create turns each StoreProduct into one
 * instance with prices, translated texts and a billing-period label, and the view binds Label and
 * ClickCommand. Invoking the command only raises Clicked, so the purchase itself happens in the
 * handler of that event.
 */
using Windows.Services.Store;

namespace WhisperUI
{
    public class BuyProSimple
    {
        public BuyProSimple()
        {
            // The lambda is async but awaits nothing, so Clicked handlers run synchronously when
            // the command runs; the command parameter is ignored.
            ClickCommand = new SimpleCommand(async(_) =>
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            });
        }
        public event EventHandler? Clicked;
        public SimpleCommand ClickCommand;
        public string? InAppOfferToken { get; set; }
        public string? FormattedBasePrice { get; set; }
        public string? FormattedPrice { get; set; }
        public bool IsSubscription { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? TitleTranslated { get; set; }
        public string? DescriptionTranslated { get; set; }
        public string? StoreId { get; set; }
        public string? PerTimeUnitString { get; set; }
        public string? LabelOverride { get; set; }
        public string Label
        {
            get
            {
                // Priority is a LabelOverride accepted by IsNotEmptyItems, then price per period
                // for subscriptions, then the plain price. Example: FormattedPrice "$4.99" on a
                // subscription with PerTimeUnitString set gives "$4.99 / " followed by that text;
                // without it, just "$4.99".
                if(LabelOverride.IsNotEmptyItems())
                {
                    return LabelOverride;
                }
                if (IsSubscription && PerTimeUnitString.IsNotEmptyItems())
                {
                    return $"{FormattedPrice} / {PerTimeUnitString}";
                }
                return FormattedPrice ?? "";
            }
        }
        public static BuyProSimple[]? Create(StoreProduct[] json)
        {
            // Returns null, not an empty array, when the input fails IsNotEmptyItems; otherwise
            // one result per product, in input order.
            if (json.IsNotEmptyItems())
            {
                var all= json.Select(c =>
                {
                    string? perDurationString = null;
                    // Only the first SKU is read, both for the billing period here and for
                    // IsSubscription below.
                    var durationUnit = c.Skus?.FirstOrDefault()?.SubscriptionInfo?.BillingPeriodUnit;
                    if (durationUnit is not null)
                    {
                        var unitString = Enum.GetName(typeof(StoreDurationUnit), durationUnit);
                        var durationValue = c.Skus?.FirstOrDefault()?.SubscriptionInfo?.BillingPeriod ?? 0;
                        if (durationValue > 0)
                        {
                            // Builds a translation key from count and unit name; e.g.
                            // BillingPeriod 1 with unit Month gives "BuyPro1Month". A period of 0
                            // leaves PerTimeUnitString null, so Label falls back to the plain
                            // price.
                            perDurationString = $"BuyPro{durationValue}{unitString}".Translate();
                        }
                    }
                    return new BuyProSimple()
                    {
                        Description = c.Description,
                        Title = c.Title,

                        TitleTranslated = $"BuyPro_{c.StoreId}_Title".Translate(),
                        DescriptionTranslated = $"BuyPro_{c.StoreId}_Description".Translate(),

                        StoreId = c.StoreId,
                        IsSubscription = c.Skus?.FirstOrDefault()?.IsSubscription ?? false,
                        FormattedBasePrice = c.Price?.FormattedBasePrice ?? "",
                        FormattedPrice = c.Price?.FormattedPrice ?? "",
                        InAppOfferToken = c.InAppOfferToken,
                        PerTimeUnitString = perDurationString
                    };
                });
                return all.ToArray();
            }
            return null;
        }
    }
}
