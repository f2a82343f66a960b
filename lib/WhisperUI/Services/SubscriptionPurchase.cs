using Windows.Services.Store;

namespace WhisperUI;

/// <summary>Outcome of a subscription purchase: whether the store reports it bought, and a message key to show.</summary>
public class SubscriptionPurchaseResult
{
    public bool Purchased { get; set; }
    public string Message { get; set; }
    public StorePurchaseStatus? Status { get; set; }
}

/// <summary>
/// Buys the app's subscription add-on (found by its in-app offer token, e.g. "PREMIUM") through the Microsoft Store.
/// When the store can't be reached or the purchase doesn't complete, the result is "not purchased".
/// </summary>
public class SubscriptionPurchase
{
    static readonly string[] AddOnKinds = { "Durable", "Consumable", "UnmanagedConsumable" };

    public SubscriptionPurchase(string productId, int quantity, string serviceUrl)
    {
        ProductId = productId;
        Quantity = quantity;
        ServiceUrl = serviceUrl;
    }

    public string ProductId { get; }
    public int Quantity { get; }
    public string ServiceUrl { get; }

    public async Task<SubscriptionPurchaseResult> TryPurchase(string userId, Action<StorePurchaseResult> onPurchased)
    {
        try
        {
            var context = StoreContext.GetDefault();
            GlobalApp.InitializeCore(context);
            var products = await context.GetAssociatedStoreProductsAsync(AddOnKinds);
            var product = products.Products?.Values.FirstOrDefault(p =>
                string.Equals(p.InAppOfferToken, ProductId, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(p.StoreId, ProductId, StringComparison.OrdinalIgnoreCase));
            if (product == null)
            {
                return new SubscriptionPurchaseResult { Message = "Store_ProductNotFound" };
            }
            if (product.IsInUserCollection)
            {
                return new SubscriptionPurchaseResult { Purchased = true, Status = StorePurchaseStatus.AlreadyPurchased, Message = "Purchase_AlreadyPurchased" };
            }
            var result = await product.RequestPurchaseAsync();
            var purchased = result.Status == StorePurchaseStatus.Succeeded || result.Status == StorePurchaseStatus.AlreadyPurchased;
            if (purchased)
            {
                onPurchased?.Invoke(result);
            }
            return new SubscriptionPurchaseResult
            {
                Purchased = purchased,
                Status = result.Status,
                Message = purchased ? "Purchase_Succeeded" : "Purchase_NotCompleted",
            };
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
            return new SubscriptionPurchaseResult { Message = "Store_NotAvailable" };
        }
    }
}
