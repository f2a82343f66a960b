/*
 * Shows a WinUI page whose view model comes from the IOC container and serves as the binding
 * context, and opens a connection settings dialog on click.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI {
    public sealed partial class SQLDatabaseExporterPage : Page {
        public SQLDatabaseExporterPageViewModel VM = IOC.Container.GetInstance<SQLDatabaseExporterPageViewModel>();

        public SQLDatabaseExporterPage()
        {
            this.InitializeComponent();
            // VM is already set by its field initializer before the constructor body runs, so
            // bindings see a non-null context.
            this.DataContext = VM;
        }

        private async void OpenSettingsDialog_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SQLExporterConnectionSettingsDialog();
            // The dialog takes this page's XamlRoot, so it appears in the page's own window.
            dialog.XamlRoot = this.XamlRoot;
            await dialog.ShowAsync();
        }
    }
}
