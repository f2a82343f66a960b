/*
 * Queries and buys Microsoft Store add-ons and records the active license's expiry in
 * AppGlobalSettings. GetSubscriptionProductsAsync creates the shared StoreContext and fills the
 * product list. CheckIfUserHasSubscriptionAsync uses that context, and PromptUserToPurchaseAsync
 * searches that list, so GetSubscriptionProductsAsync must run first. Each Store API is used only
 * after ApiInformation reports its type present.
 */
using dalnefen.Toolkit14;
using Windows.Services.Store;
using System.Diagnostics;
using Windows.Foundation.Metadata;
namespace WhisperUI;

public class PREMIUM
{
    /// <summary>
    /// Assigned only in GetSubscriptionProductsAsync.
    /// </summary>
    StoreContext context;
    /// <summary>
    /// Holds the products from the last successful query.
    /// </summary>
    private List<StoreProduct> list;
    public ICustomEvent CustomEvent { get; set; }

    public async Task<bool> CheckIfUserHasSubscriptionAsync(params string[] storeIds)
    {
        // With a debugger attached, the check succeeds at once and the stored expiry is set five
        // minutes ahead, written as DateTime.ToBinary text.
        if (Debugger.IsAttached)
        {
            var time = DateTime.UtcNow;
            time = time.AddMinutes(5);
            var tiem2 = time.ToBinary();
            AppGlobalSettings.LicenseExpirationDate = tiem2.ToString();
            return true;
        }

        if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreAppLicense"))
        {
            var list = await context.GetAppLicenseAsync();
            foreach (var (key, value) in list.AddOnLicenses)
            {
                foreach (var storeId in storeIds)
                {
                    // A store id matches any add-on whose SKU id starts with it. The first active
                    // match stores its UTC expiry as ToBinary text and ends the search.
                    if (value.SkuStoreId.StartsWith(storeId))
                    {
                        if (value.IsActive)
                        {
                            var time = value.ExpirationDate.UtcDateTime;
                            var tiem2 = time.ToBinary();
                            AppGlobalSettings.LicenseExpirationDate = tiem2.ToString();
                            WriteMessage($"IsActive: {value.SkuStoreId} {AppGlobalSettings.LicenseExpirationDate} {value.ExtendedJsonData}");
                            WriteMessage($"The expiration date is available in the license.ExpirationDate property.");
                            return true;
                        }
                    }
                }
            }

        }

        // False when the license type is absent or no active add-on matches.
        return false;
    }

    public async Task<StoreProduct[]> GetSubscriptionProductsAsync()
    {
        if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreProductQueryResult"))
        {
            if (context == null)
            {
                if (ApiInformation.IsTypePresent("Windows.Services.Store.StoreContext"))
                {
                    context = StoreContext.GetDefault();
                    GlobalApp.InitializeCore(context);
                }
                else
                {
                    return (null);
                }
            }

            // Only durable add-ons associated with the app are requested.
            var queryResult = await context.GetAssociatedStoreProductsAsync(new[] { "Durable" });
            if (queryResult.ExtendedError != null)
            {
                WriteMessage("Something went wrong while getting the add-ons. ExtendedError:" +
                             queryResult.ExtendedError?.ToString());
                // On a query error, list keeps its previous contents.
                return null;
            }

            list = new List<StoreProduct>();
            foreach (var item in queryResult.Products)
            {
                var product = item.Value;
                WriteMessage($"Got The subscription StoreId: {product.StoreId}");
                list.Add(product);
            }

            if (SystemExtension.IsNotEmptyItems(list))
            {
                return list.ToArray();
            }
            else
            {
                WriteMessage($"The subscription was not found.");
            }
        }

        // Null means no Store support, a query error or no products; in the last case list has
        // still been replaced with an empty one.
        return null;
    }

    private void WriteMessage(string msg)
    {
        // Messages are dropped when no CustomEvent is set.
        CustomEvent?.TrackTrace(msg);
    }

    public async Task<bool> PromptUserToPurchaseAsync(string storeId)
    {
        if (ApiInformation.IsTypePresent("Windows.Services.Store.StorePurchaseResult"))
        {
            var subscriptionStoreProduct =
                list?.Where(c => c.StoreId == storeId).FirstOrDefault();
            // False when the id is not in the queried list or no query has run yet.
            if (subscriptionStoreProduct == null)
            {
                return (false);
            }

            WriteMessage($"subscriptionStoreProduct.RequestPurchaseAsync");
            var purchaseResult = await subscriptionStoreProduct.RequestPurchaseAsync();
            var extendedError = string.Empty;
            if (purchaseResult.ExtendedError != null) extendedError = purchaseResult.ExtendedError.Message;
            switch (purchaseResult.Status)
            {
                case StorePurchaseStatus.Succeeded:
                    WriteMessage("PRO UNLOCKED");
                    return (true);
                case StorePurchaseStatus.NotPurchased:
                    WriteMessage(
                        $"The purchase did not complete. The customer may have cancelled the purchase. ExtendedError: {extendedError}");
                    break;
                case StorePurchaseStatus.ServerError:
                case StorePurchaseStatus.NetworkError:
                    WriteMessage(
                        $"The purchase was unsuccessful due to a server or network error. ExtendedError: {extendedError}");
                    break;
                // An already-owned subscription counts as success, like a completed purchase;
                // cancellation and server or network errors fall through to false.
                case StorePurchaseStatus.AlreadyPurchased:
                    WriteMessage($"This account already owns this subscription.ExtendedError: {extendedError}");
                    return (true);
            }
        }

        return (false);
    }
}
