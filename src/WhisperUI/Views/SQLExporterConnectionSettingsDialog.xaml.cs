/*
 * Edits SQL Server connection settings held in a view model from the container, and lets the user
 * load, save and delete named connection profiles. Choosing a profile copies its values into the
 * fields. SaveToViewModel copies the fields back, and the profile commands then run on a worker
 * thread before the list is rebuilt. The primary button tests the typed settings with a SELECT 1
 * query and keeps the dialog open, showing the result in a status text. The authentication index
 * drives both credential visibility and the connection string: 0 means integrated security and 1
 * means SQL login.
 */
using System;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System.Threading.Tasks;

using System.Data.SqlClient;

namespace WhisperUI
{
    public sealed partial class SQLExporterConnectionSettingsDialog : ContentDialog
    {
        /// <summary>
        /// The dialog reads every field from this view model at construction and writes back to it
        /// on save, on a successful test and on the secondary button.
        /// </summary>
        private readonly SQLDatabaseExporterPageViewModel _viewModel;

        public SQLExporterConnectionSettingsDialog()
        {
            this.InitializeComponent();
            _viewModel = IOC.Container.GetInstance<SQLDatabaseExporterPageViewModel>();

            // Load current settings
            ServerTextBox.Text = _viewModel.ServerAddress;
            PortTextBox.Text = _viewModel.ServerPort;
            DatabaseTextBox.Text = _viewModel.DatabaseName;
            AuthTypeComboBox.SelectedIndex = _viewModel.AuthTypeIndex;
            UsernameTextBox.Text = _viewModel.Username;
            PasswordBox.Password = _viewModel.Password;
            ProfileNameTextBox.Text = _viewModel.ProfileName;

            // Credential visibility is set after the fields so the panels match the loaded
            // authentication index.
            LoadProfiles();
            UpdateCredentialsVisibility();
        }

        private void LoadProfiles()
        {
            // Clearing first keeps repeated calls after save or delete from duplicating entries.
            // Each item keeps its profile in Tag, which the selection and delete handlers read
            // back.
            ProfileComboBox.Items.Clear();
            foreach (var profile in _viewModel.Profiles)
            {
                ProfileComboBox.Items.Add(new ComboBoxItem
                {
                    Content = profile.Name,
                    Tag = profile
                });
            }
        }

        private void ProfileComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After the list is cleared nothing is selected, so the pattern fails and the fields
            // are left unchanged.
            if (ProfileComboBox.SelectedItem is ComboBoxItem item && item.Tag is ConnectionProfile profile)
            {
                ServerTextBox.Text = profile.ServerAddress;
                PortTextBox.Text = profile.ServerPort;
                DatabaseTextBox.Text = profile.DatabaseName;
                AuthTypeComboBox.SelectedIndex = profile.AuthTypeIndex;
                UsernameTextBox.Text = profile.Username;
                // A profile with a null password clears the box instead of leaving the previous
                // password visible.
                PasswordBox.Password = profile.Password ?? string.Empty;
                ProfileNameTextBox.Text = profile.Name;
                UpdateCredentialsVisibility();
            }
        }

        private void AuthTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCredentialsVisibility();
        }

        private void UpdateCredentialsVisibility()
        {
            // Only index 1 shows the credentials. Index 0, or -1 with nothing selected, hides
            // them.
            bool showSqlAuth = AuthTypeComboBox.SelectedIndex == 1;
            // The null checks let this run even when the panels have not been created yet.
            if (CredentialsPanel != null)
                CredentialsPanel.Visibility = showSqlAuth ? Visibility.Visible : Visibility.Collapsed;
            if (PasswordPanel != null)
                PasswordPanel.Visibility = showSqlAuth ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void SaveProfile_Click(object sender, RoutedEventArgs e)
        {
            // A blank name returns before anything is written to the view model.
            if (string.IsNullOrWhiteSpace(ProfileNameTextBox.Text))
            {
                ConnectionStatusText.Text = "Please enter a profile name";
                ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Orange);
                return;
            }

            SaveToViewModel();
            // This is set separately because SaveToViewModel does not copy the profile name.
            _viewModel.ProfileName = ProfileNameTextBox.Text;

            // The command runs off the UI thread. The code after the await touches controls, so it
            // relies on resuming on the UI context.
            await Task.Run(() => _viewModel.SaveProfileCommand.Execute(null));
            LoadProfiles();

            ConnectionStatusText.Text = $"Profile '{ProfileNameTextBox.Text}' saved";
            ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.LimeGreen);
        }

        private async void DeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            if (ProfileComboBox.SelectedItem is ComboBoxItem item && item.Tag is ConnectionProfile profile)
            {
                // The delete command takes no parameter, so the target is passed through
                // SelectedProfile. With no selection, nothing happens and no status is shown.
                _viewModel.SelectedProfile = profile;
                await Task.Run(() => _viewModel.DeleteProfileCommand.Execute(null));
                LoadProfiles();

                ConnectionStatusText.Text = "Profile deleted";
                ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Gray);
            }
        }

        private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The deferral makes the dialog wait for this async handler. Setting Cancel keeps it
            // open on both success and failure.
            var deferral = args.GetDeferral();
            args.Cancel = true;  // Prevent automatic close

            try
            {
                ConnectionStatusText.Text = "Testing connection...";
                ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Gray);

                // The string is built from the fields rather than the view model, so unsaved edits
                // are what gets tested.
                var connectionString = BuildConnectionString();

                using (var connection = new SqlConnection(connectionString))
                {
                    await connection.OpenAsync();

                    var command = new SqlCommand("SELECT 1", connection);
                    await command.ExecuteScalarAsync();
                }

                ConnectionStatusText.Text = "Connection successful!";
                ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.LimeGreen);

                // The fields reach the view model only after a successful test. On failure, only
                // the success flag changes.
                SaveToViewModel();
                _viewModel.IsConnectionSuccessful = true;
            }
            catch (Exception ex)
            {
                ConnectionStatusText.Text = $"Connection failed: {ex.Message}";
                ConnectionStatusText.Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red);
                _viewModel.IsConnectionSuccessful = false;
            }
            finally
            {
                // The deferral is completed on every path; otherwise the dialog would keep
                // waiting.
                deferral.Complete();
            }
        }

        private void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // This copies the fields without testing them and leaves IsConnectionSuccessful as it
            // was.
            SaveToViewModel();
        }

        private void SaveToViewModel()
        {
            _viewModel.ServerAddress = ServerTextBox.Text;
            _viewModel.ServerPort = PortTextBox.Text;
            _viewModel.DatabaseName = DatabaseTextBox.Text;
            _viewModel.AuthTypeIndex = AuthTypeComboBox.SelectedIndex;
            _viewModel.Username = UsernameTextBox.Text;
            _viewModel.Password = PasswordBox.Password;
        }

        private string BuildConnectionString()
        {
            // Build server address with port if provided
            string serverAddress = ServerTextBox.Text;
            // For example, server "myserver" with port "1433" gives "myserver,1433". A blank port
            // or "abc" leaves just "myserver".
            if (!string.IsNullOrWhiteSpace(PortTextBox.Text) && int.TryParse(PortTextBox.Text, out int port))
            {
                serverAddress = $"{ServerTextBox.Text},{port}";
            }

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder()
            {
                DataSource = serverAddress,
                InitialCatalog = DatabaseTextBox.Text,
                IntegratedSecurity = AuthTypeComboBox.SelectedIndex == 0
            };

            // Any index other than 0 or 1 sets neither integrated security nor credentials.
            if (AuthTypeComboBox.SelectedIndex == 1)
            {
                builder.UserID = UsernameTextBox.Text;
                builder.Password = PasswordBox.Password;
            }

            return builder.ConnectionString;
        }
    }
}
