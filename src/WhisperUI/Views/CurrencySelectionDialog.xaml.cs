/*
 * Shows a dialog whose checkboxes toggle currency rows in its view model, which is initialized
 * only after the dialog has loaded.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using WhisperUI.Services;
using WhisperUI.Models;

namespace WhisperUI
{
    public sealed partial class CurrencySelectionDialog : ContentDialog
    {
        public CurrencySelectionDialogViewModel VM { get; }

        public CurrencySelectionDialog()
        {
            this.InitializeComponent();
            this.VM = new CurrencySelectionDialogViewModel();
            if (GlobalApp.Window is Window window)
            {
                // WinUI requires a ContentDialog's XamlRoot before it is shown; if
                // GlobalApp.Window is not a Window, it stays unset.
                this.XamlRoot = window.Content.XamlRoot;
            }
            this.Loaded += (s, e) =>
            {
                this.VM.Initialize();
                UpdateCheckBoxes();
            };
        }

        private void CurrencyCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Each checkbox carries its row in Tag; clicks without a CurrencyRowItem there are
            // ignored.
            if (sender is CheckBox checkBox && checkBox.Tag is CurrencyRowItem item)
            {
                VM.ToggleCurrency(item);
            }
        }

        private void UpdateCheckBoxes()
        {
        }
    }
}
