/*
 * Builds a page around a view model taken from the container, with that model as its binding
 * source. It gives the model a callback that returns the page's XamlRoot, sets label text from
 * translation keys, and starts the model's async load once the page is loaded.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
    public sealed partial class TCPIPPage : Page
    {
		public TCPIPControlViewModel VM = IOC.Container.GetInstance<TCPIPControlViewModel>();
        public TCPIPPage()
        {
            this.DataContext = VM;
            InitializeComponent();
            // A callback rather than a value, because XamlRoot is null until the page is in the
            // visual tree.
            VM.GetXamlRootCallback = () => this.XamlRoot;

            HomePage_Share.Text = "Code_HomePage_Share".Translate();
            HomePage_Start.Text = "Code_HomePage_Start".Translate();
            HomePage_Advance.Text = "Code_HomePage_Advance".Translate();
            HomePage_ListenAt.Content = "Code_HomePage_ListenAt".Translate();
            HomePage_Port.Content = "Code_HomePage_Port".Translate();
            HomePage_STOP.Text = "Code_HomePage_STOP".Translate();
            this.Loaded += MainPage_Loaded;
        }
        private async void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, so a page that is loaded again reloads its data.
            await VM.LoadAsync();
        }
    }
}
