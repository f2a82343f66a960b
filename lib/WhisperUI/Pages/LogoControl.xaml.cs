using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;

/// <summary>
/// The app's logo and name; the title of the app's dialogs and the "LogoControl" card of the chat pages.
/// </summary>
public sealed partial class LogoControl : UserControl
{
    public LogoControl()
    {
        this.InitializeComponent();

        maintxt.Text = ApplicationShared.UpdateAppName();
    }
}
