/*
 * Edits SQL connection settings for an AISQLQueryBuilderPageViewModel taken from the IOC
 * container, copying the view model's values into the fields when the dialog opens. The profile
 * combo box lists the view model's saved profiles, each item carrying its profile object in Tag,
 * and choosing one copies that profile into the fields. The primary button tests the connection
 * through a provider from DatabaseProviderFactory and keeps the dialog open; only a successful
 * test copies the fields back to the view model. The secondary button copies the fields without
 * testing, while Save and Delete run view model commands on a background thread and then rebuild
 * the profile list. The database type combo box index is cast straight to DatabaseType, and auth
 * index 0 means integrated security while index 1 shows the username and password fields.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WhisperUI.Services.DatabaseProviders;
using Microsoft.UI.Xaml.Media;
using System.Text.Json;
using System.Threading.Tasks;

namespace WhisperUI;

public sealed partial class SQLConnectionSettingsDialog : ContentDialog
{
    private readonly AISQLQueryBuilderPageViewModel _viewModel;

    public SQLConnectionSettingsDialog()
    {
        InitializeComponent();
        // The DatabaseType combo box items must be in the same order as the DatabaseType enum,
        // because the selected index is cast to and from it in both directions.
        _viewModel = IOC.Container.GetInstance<AISQLQueryBuilderPageViewModel>();

        // Set initial values from ViewModel
        DatabaseTypeComboBox.SelectedIndex = (int)_viewModel.DatabaseType;
        ServerTextBox.Text = _viewModel.ServerAddress;
        PortTextBox.Text = _viewModel.ServerPort;
        DatabaseTextBox.Text = _viewModel.DatabaseName;
        AuthTypeComboBox.SelectedIndex = _viewModel.AuthTypeIndex;
        UsernameTextBox.Text = _viewModel.Username;
        PasswordBox.Password = _viewModel.Password;
        ProfileNameTextBox.Text = _viewModel.ProfileName;

        // Load profiles
        LoadProfiles();

        // Set initial visibility
        UpdateCredentialsVisibility();
        // Called explicitly so the placeholder and the credential panels match the loaded values
        // even if no selection event has run.
        UpdatePortPlaceholder();
    }

    /// <summary>
    /// Rebuilds the list from scratch each time, so after a save or delete no profile is selected.
    /// </summary>
    private void LoadProfiles()
    {
        ProfileComboBox.Items.Clear();
        foreach (var profile in _viewModel.Profiles)
        {
            var item = new ComboBoxItem
            {
                Content = profile.Name,
                Tag = profile
            };
            ProfileComboBox.Items.Add(item);
        }
    }

    private void ProfileComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The Tag holds the profile object itself, so no lookup by name is needed; a null password
        // becomes an empty string for the PasswordBox.
        if (ProfileComboBox.SelectedItem is ComboBoxItem item && item.Tag is AISQLConnectionProfile profile)
        {
            // Apply selected profile to UI
            DatabaseTypeComboBox.SelectedIndex = (int)profile.DatabaseType;
            ServerTextBox.Text = profile.ServerAddress;
            PortTextBox.Text = profile.ServerPort;
            DatabaseTextBox.Text = profile.DatabaseName;
            AuthTypeComboBox.SelectedIndex = profile.AuthTypeIndex;
            UsernameTextBox.Text = profile.Username;
            PasswordBox.Password = profile.Password ?? string.Empty;
            ProfileNameTextBox.Text = profile.Name;

            // The index assignments above may not raise selection events if an index is unchanged,
            // so both helpers are called directly.
            UpdateCredentialsVisibility();
            UpdatePortPlaceholder();
        }
    }

    private void DatabaseTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        UpdatePortPlaceholder();
    }

    private void UpdatePortPlaceholder()
    {
        // Returns early if either control is not yet created, which can happen when a selection
        // handler fires while the XAML is still loading.
        if (PortTextBox == null || DatabaseTypeComboBox == null) return;

        var dbType = (DatabaseType)DatabaseTypeComboBox.SelectedIndex;
        var provider = DatabaseProviderFactory.GetProvider(dbType);
        // This only sets a hint: the placeholder reads "<DefaultPort> (<DisplayName> default)",
        // and any port text the user typed is left as it is.
        PortTextBox.PlaceholderText = $"{provider.DefaultPort} ({provider.DisplayName} default)";
    }

    private void AuthTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        UpdateCredentialsVisibility();
    }

    private void UpdateCredentialsVisibility()
    {
        // Only index 1 shows the panels; index 0, or -1 when nothing is selected, collapses both.
        var visible = AuthTypeComboBox.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;
        if (CredentialsPanel != null)
            CredentialsPanel.Visibility = visible;
        if (PasswordPanel != null)
            PasswordPanel.Visibility = visible;
    }

    /// <summary>
    /// A blank or whitespace-only name stops here with a warning and nothing is saved; otherwise
    /// the fields and name go to the view model before the command runs.
    /// </summary>
    private async void SaveProfile_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(ProfileNameTextBox.Text))
        {
            ConnectionStatusText.Text = "Please enter a profile name";
            ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.Orange);
            return;
        }

        // Save UI settings to ViewModel
        SaveToViewModel();

        // Set profile name and save
        _viewModel.ProfileName = ProfileNameTextBox.Text;

        // Save profile (runs on background thread)
        await Task.Run(() => _viewModel.SaveProfileCommand.Execute(null));

        // Reload profiles list
        LoadProfiles();

        // Runs after the await, back on the UI thread, so it can update the controls directly.
        ConnectionStatusText.Text = $"Profile '{ProfileNameTextBox.Text}' saved";
        ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.LimeGreen);
    }

    /// <summary>
    /// Does nothing, and shows no message, when no profile is selected.
    /// </summary>
    private async void DeleteProfile_Click(object sender, RoutedEventArgs e)
    {
        if (ProfileComboBox.SelectedItem is ComboBoxItem item && item.Tag is AISQLConnectionProfile profile)
        {
            _viewModel.SelectedProfile = profile;

            // Delete profile (runs on background thread)
            await Task.Run(() => _viewModel.DeleteProfileCommand.Execute(null));

            // Reload profiles list
            LoadProfiles();

            ConnectionStatusText.Text = $"Profile deleted";
            ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.Gray);
        }
    }

    private async void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The deferral makes the dialog wait for the async test, and Cancel = true keeps it open
        // whether the test succeeds or fails, so the result can be read in ConnectionStatusText.
        var deferral = args.GetDeferral();
        args.Cancel = true; // Prevent dialog from closing

        try
        {
            var dbType = (DatabaseType)DatabaseTypeComboBox.SelectedIndex;
            var provider = DatabaseProviderFactory.GetProvider(dbType);
            
            ConnectionStatusText.Text = $"Testing {provider.DisplayName} connection...";
            ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.Gray);
            
            // Passes "auth index is 0" as the integrated-security flag, so index 1 sends the typed
            // username and password.
            var connectionString = provider.BuildConnectionString(
                ServerTextBox.Text, 
                PortTextBox.Text, 
                DatabaseTextBox.Text, 
                AuthTypeComboBox.SelectedIndex == 0, 
                UsernameTextBox.Text, 
                PasswordBox.Password);

            // A failed connection throws; the catch shows the message and clears
            // IsConnectionSuccessful, and on that path the fields are not copied to the view
            // model.
            await provider.TestConnectionAsync(connectionString);

            ConnectionStatusText.Text = $"Connected to {provider.DisplayName}!";
            ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.LimeGreen);

            // Save to ViewModel (no disk persistence - that happens on Save)
            SaveToViewModel();

            // Mark as successful
            _viewModel.IsConnectionSuccessful = true;
        }
        catch (Exception ex)
        {
            ConnectionStatusText.Text = $"Connection failed: {ex.Message}";
            ConnectionStatusText.Foreground = new SolidColorBrush(Microsoft.UI.Colors.Red);
            _viewModel.IsConnectionSuccessful = false;
        }
        finally
        {
            deferral.Complete();
        }
    }

    /// <summary>
    /// This button is not cancelled, so the dialog closes after the copy.
    /// </summary>
    private void ContentDialog_SecondaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Save current settings to ViewModel without persisting to disk
        SaveToViewModel();
    }

    /// <summary>
    /// ProfileName is not copied here; SaveProfile_Click sets it separately.
    /// </summary>
    private void SaveToViewModel()
    {
        _viewModel.DatabaseType = (DatabaseType)DatabaseTypeComboBox.SelectedIndex;
        _viewModel.ServerAddress = ServerTextBox.Text;
        _viewModel.ServerPort = PortTextBox.Text;
        _viewModel.DatabaseName = DatabaseTextBox.Text;
        _viewModel.AuthTypeIndex = AuthTypeComboBox.SelectedIndex;
        _viewModel.Username = UsernameTextBox.Text;
        _viewModel.Password = PasswordBox.Password;
    }

    private string BuildConnectionString()
    {
        var serverAddress = ServerTextBox.Text;
        if (!string.IsNullOrWhiteSpace(PortTextBox.Text) && int.TryParse(PortTextBox.Text, out var port))
        {
            serverAddress = $"{ServerTextBox.Text},{port}";
        }

        var builder = new System.Data.SqlClient.SqlConnectionStringBuilder
        {
            DataSource = serverAddress,
            InitialCatalog = DatabaseTextBox.Text,
            IntegratedSecurity = AuthTypeComboBox.SelectedIndex == 0
        };

        if (AuthTypeComboBox.SelectedIndex == 1)
        {
            builder.UserID = UsernameTextBox.Text;
            builder.Password = PasswordBox.Password;
        }

        return builder.ConnectionString;
    }
}
