/*
 * Lets the user edit IMAP connection settings held in a view model taken from the IOC container,
 * and fills the inputs from it on construction. The primary button tests the entered values by
 * connecting and authenticating with MailKit; only on success are they written back, marked
 * successful and persisted, then the dialog hides and a folder refresh runs. On failure the error
 * is shown and the dialog stays open. The secondary button copies the inputs back without
 * persisting them or touching the connection status.
 */
using MailKit.Net.Imap;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;

namespace WhisperUI
{
    public sealed partial class EmailConnectionSettingsDialog : ContentDialog
    {
        private readonly EmailExporterPageViewModel _viewModel;

        public EmailConnectionSettingsDialog()
        {
            this.InitializeComponent();
            _viewModel = IOC.Container.GetInstance<EmailExporterPageViewModel>();
            
            // Load existing values from ViewModel
            IMAPServerTextBox.Text = _viewModel.IMAPServer;
            PortTextBox.Text = _viewModel.Port;
            UsernameTextBox.Text = _viewModel.Username;
            PasswordBox.Password = _viewModel.Password;
            UseSSLCheckBox.IsChecked = _viewModel.UseSSL;
        }

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The deferral makes the dialog wait for the async test, and setting Cancel stops the
            // button from closing it, so it closes only through Hide after a successful test.
            var deferral = args.GetDeferral();
            args.Cancel = true;

            try
            {
                // Test the connection before saving
                ConnectionStatusText.Text = "Testing connection...";
                ConnectionStatusText.Foreground = new SolidColorBrush(Colors.Gray);
                
                using (var client = new ImapClient())
                {
                    // int.Parse throws on an empty or non-numeric port, which the catch below
                    // reports like any connection failure; an indeterminate SSL box counts as no
                    // SSL.
                    await client.ConnectAsync(IMAPServerTextBox.Text, int.Parse(PortTextBox.Text), UseSSLCheckBox.IsChecked ?? false);
                    await client.AuthenticateAsync(UsernameTextBox.Text, PasswordBox.Password);
                    await client.DisconnectAsync(true);
                    
                    // Success - update UI
                    ConnectionStatusText.Text = "Connection successful!";
                    ConnectionStatusText.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    
                    // Save values to the ViewModel
                    SaveToViewModel(connectionSuccessful: true);
                    
                    // Close dialog
                    Hide();

                    // Auto-refresh folders after successful connection
                    _viewModel.RefreshFoldersCommand.Execute(null);
                    
                    // Returning here still runs the finally, so the deferral completes on both
                    // paths.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Show error message
                ConnectionStatusText.Text = $"Connection failed: {ex.Message}";
                ConnectionStatusText.Foreground = new SolidColorBrush(Colors.Red);
            }
            finally
            {
                // Because Cancel stays true, a failed test leaves the dialog open for another
                // attempt.
                deferral.Complete();
            }
        }

        private void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // Save values even when canceling
            SaveToViewModel();
        }

        /// <summary>
        /// With the default false only the five fields are written; status and persisted settings
        /// are left as they were.
        /// </summary>
        private void SaveToViewModel(bool connectionSuccessful = false)
        {
            // Save all connection settings to the ViewModel
            _viewModel.IMAPServer = IMAPServerTextBox.Text;
            _viewModel.Port = PortTextBox.Text;
            _viewModel.Username = UsernameTextBox.Text;
            _viewModel.Password = PasswordBox.Password;
            _viewModel.UseSSL = UseSSLCheckBox.IsChecked ?? false;
            
            // Save connection status if connection was successful
            if (connectionSuccessful)
            {
                _viewModel.IsConnectionSuccessful = true;
                _viewModel.ConnectionStatus = "Connection successful!";
                _viewModel.ConnectionStatusColor = new SolidColorBrush(Colors.LimeGreen);
                
                // Persist settings to database
                _viewModel.PersistSettings();
            }
        }
    }
}
