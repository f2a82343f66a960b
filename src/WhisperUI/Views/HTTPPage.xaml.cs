/*
 * Page code-behind that binds to a container-supplied view model, sets translated label text, and
 * starts the view model's async load once the page is loaded.
 */
using Microsoft.UI.Xaml;

namespace WhisperUI;

public sealed partial class HTTPPage
{
    public HTTPControlViewModel VM = IOC.Container.GetInstance<HTTPControlViewModel>();

    public HTTPPage()
    {
        DataContext = VM;

        InitializeComponent();

        // A callback rather than a value, because XamlRoot is only available after the page joins
        // the visual tree.
        VM.GetXamlRootCallback = () => XamlRoot;


        HomePage_Share.Text = "Code_HomePage_Share".Translate();
        HomePage_Start.Text = "Code_HomePage_Start".Translate();
        HomePage_Advance.Text = "Code_HomePage_Advance".Translate();
        HomePage_ListenAt.Content = "Code_HomePage_ListenAt".Translate();
        HomePage_Port.Content = "Code_HomePage_Port".Translate();
        HomePage_STOP.Text = "Code_HomePage_STOP".Translate();

        Loaded += MainPage_Loaded;
    }

    private async void MainPage_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }
}
