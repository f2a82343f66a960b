using Windows.Services.Store;

namespace WhisperUI;

/// <summary>Opens the Microsoft Store rate-and-review dialog for the app.</summary>
public static class AppReviewGlobal
{
    /// <param name="uiSource">The element the request came from (unused by the store dialog).</param>
    public static async void TryReview(object uiSource)
    {
        try
        {
            var context = StoreContext.GetDefault();
            GlobalApp.InitializeCore(context);
            await context.RequestRateAndReviewAppAsync();
        }
        catch (Exception ex)
        {
            XamarinExtension.TrackError(ex);
        }
    }
}
