/*
 * Plain settable classes nested in AddOnJSON that mirror a nested JSON shape for an add-on offer.
 * The root holds text fields, one Price and an array of Sku entries, and each Sku may carry a
 * Subscriptioninfo with an integer billing period unit.
 */
namespace WhisperUI;

public class AddOnJSON
{
    public class AddOnJSONRoot
    {
        public string Description { get; set; }
        public string InAppOfferToken { get; set; }
        public Price Price { get; set; }
        public Sku[] Skus { get; set; }
        public string StoreId { get; set; }
        public string Title { get; set; }
    }

    public class Price
    {
        public string FormattedBasePrice { get; set; }
        public string FormattedPrice { get; set; }
    }

    public class Sku
    {
        public bool IsSubscription { get; set; }
        public Subscriptioninfo SubscriptionInfo { get; set; }
    }

    public class Subscriptioninfo
    {
        public int BillingPeriodUnit { get; set; }
    }
}
