/*
 * Code-behind for the subscription page, which takes its view model from the IOC container.
 * Navigation can switch the view model into list mode, and ReloadAsync lets callers rerun its
 * loading. The hyperlink opens a full-screen modal document page.
 */
using dalnefen.Toolkit14;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

using System.ComponentModel;
using System.Threading.Tasks;

using WinUIEx;

namespace WhisperUI;

public sealed partial class SubscriptionPage : Page
{
    /// <summary>
    /// Resolved as a field initializer, so it exists before InitializeComponent runs.
    /// </summary>
    SubscriptionPageViewModel VM = IOC.Container.GetInstance<SubscriptionPageViewModel>();
    public SubscriptionPage()
    {
        this.InitializeComponent();
        this.Loaded += Page_Loaded;
    }

    public static bool IsEmbed { get; set; }

    public async Task ReloadAsync() => await VM.LoadAsync();

    private async void Page_Loaded(object sender, RoutedEventArgs e)
    {

    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        // Only the exact string "List" changes PageType; any other parameter, null included, keeps
        // the current value.
        switch (e.Parameter)
        {
            case "List":
                VM.PageType = SubscriptionPageType.List;
                break;
            default:
                break;
        }
    }

    private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
    {
        using (VM.CustomEvent.StartOp("SetupSubscription"))
        {
            // When this check fails, the click opens nothing, though the operation has already
            // been started.
            if (VM.UserId.IsNotEmptyItems())
            {
                this.NavigateModal(typeof(DocumentPage), "ios_premium.html", isFullScreen: true);
            }
        }
    }
}
