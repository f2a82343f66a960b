/*
 * Holds the connection fields the SQL query builder binds to and keeps named connection profiles.
 * Profiles is filled lazily on first read by LoadProfiles, which parses the JSON list from
 * SettingService and fills each profile's password from the PasswordVault under the profile's
 * name. SaveProfile and DeleteProfile change that collection under a lock on it, rewrite the whole
 * JSON list with StoreProfiles, and then update the vault entry through StorePassword. Both match
 * profile names without regard to letter case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows.Input;
using WhisperUI.Services.DatabaseProviders;

namespace WhisperUI
{
    /// <summary>
    /// Connection settings and saved connection profiles of the AI SQL query builder
    /// (edited by SQLConnectionSettingsDialog). Profiles are kept in the local settings as JSON;
    /// their passwords go to the Windows PasswordVault, never into the JSON.
    /// </summary>
    public partial class AISQLQueryBuilderPageViewModel
    {
        public static AISQLQueryBuilderPageViewModel Instance;
        internal static AISQLQueryBuilderPageViewModel _Instance;

        /// <summary>
        /// Key of the JSON list in SettingService; changing it loses access to profiles already
        /// saved.
        /// </summary>
        const string ProfilesSettingKey = "AISQLQueryBuilder_ConnectionProfiles";
        /// <summary>
        /// Resource name of every vault credential; the user name part is the profile name.
        /// </summary>
        const string PasswordVaultResource = "AISQLQueryBuilder";

        private string _statusMessage = string.Empty;
        private bool _hasQueryResults;
        private DatabaseType _databaseType = DatabaseType.MSSQL;
        private string _serverAddress = string.Empty;
        private string _serverPort = string.Empty;
        private string _databaseName = string.Empty;
        private int _authTypeIndex;
        private string _username = string.Empty;
        private string _password = string.Empty;
        private string _profileName = string.Empty;
        private bool _isConnectionSuccessful;
        private AISQLConnectionProfile _selectedProfile;
        private ObservableCollection<AISQLConnectionProfile> _profiles;

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value);
        }

        public bool HasQueryResults
        {
            get => _hasQueryResults;
            set => SetProperty(ref _hasQueryResults, value);
        }

        public ObservableCollection<object> ChatHistory { get; } = new();

        public DatabaseType DatabaseType
        {
            get => _databaseType;
            set => SetProperty(ref _databaseType, value);
        }

        public string ServerAddress
        {
            get => _serverAddress;
            set => SetProperty(ref _serverAddress, value);
        }

        public string ServerPort
        {
            get => _serverPort;
            set => SetProperty(ref _serverPort, value);
        }

        public string DatabaseName
        {
            get => _databaseName;
            set => SetProperty(ref _databaseName, value);
        }

        /// <summary>0 = Windows (integrated) authentication, 1 = user name and password.</summary>
        public int AuthTypeIndex
        {
            get => _authTypeIndex;
            set => SetProperty(ref _authTypeIndex, value);
        }

        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string ProfileName
        {
            get => _profileName;
            set => SetProperty(ref _profileName, value);
        }

        public bool IsConnectionSuccessful
        {
            get => _isConnectionSuccessful;
            set => SetProperty(ref _isConnectionSuccessful, value);
        }

        public AISQLConnectionProfile SelectedProfile
        {
            get => _selectedProfile;
            set => SetProperty(ref _selectedProfile, value);
        }

        /// <summary>
        /// Created on first access, so the settings and vault are read only when the profile list
        /// is first needed.
        /// </summary>
        public ObservableCollection<AISQLConnectionProfile> Profiles => _profiles ??= LoadProfiles();

        /// <summary>Saves the current connection settings as the profile named <see cref="ProfileName"/> (replaces one of that name).</summary>
        public ICommand SaveProfileCommand => new SimpleCommand(_ => SaveProfile());

        /// <summary>Deletes <see cref="SelectedProfile"/>.</summary>
        public ICommand DeleteProfileCommand => new SimpleCommand(_ => DeleteProfile());

        private void SaveProfile()
        {
            // A blank or whitespace name saves nothing.
            if (string.IsNullOrWhiteSpace(ProfileName))
                return;

            // The name is trimmed here but ProfileName keeps what was typed: " Prod " is saved as
            // "Prod".
            var profile = new AISQLConnectionProfile
            {
                Name = ProfileName.Trim(),
                DatabaseType = DatabaseType,
                ServerAddress = ServerAddress,
                ServerPort = ServerPort,
                DatabaseName = DatabaseName,
                AuthTypeIndex = AuthTypeIndex,
                Username = Username,
                Password = Password,
            };

            // Remove then Add: a profile of the same name, such as "prod" for "Prod", is replaced
            // and the new one goes to the end of the list; the whole list is then written back.
            lock (Profiles)
            {
                var existing = Profiles.FirstOrDefault(p => string.Equals(p.Name, profile.Name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                    Profiles.Remove(existing);
                Profiles.Add(profile);
                StoreProfiles();
            }

            // Outside the lock; an empty password clears the vault entry instead of storing one.
            StorePassword(profile.Name, profile.Password);
            SelectedProfile = profile;
        }

        private void DeleteProfile()
        {
            // Copied to a local so the same profile is used for the list and for the vault.
            var profile = SelectedProfile;
            if (profile == null)
                return;

            lock (Profiles)
            {
                var existing = Profiles.FirstOrDefault(p => string.Equals(p.Name, profile.Name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                    Profiles.Remove(existing);
                StoreProfiles();
            }

            // A null password only removes the vault credential of this name.
            StorePassword(profile.Name, null);
            SelectedProfile = null;
        }

        /// <summary>
        /// Static, so it needs no instance state; each profile's Password comes from the vault and
        /// is null when none is stored or the vault fails.
        /// </summary>
        private static ObservableCollection<AISQLConnectionProfile> LoadProfiles()
        {
            var profiles = new ObservableCollection<AISQLConnectionProfile>();
            try
            {
                var json = SettingService.Get(ProfilesSettingKey, string.Empty);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    // A JSON null gives an empty list.
                    foreach (var profile in JsonSerializer.Deserialize<List<AISQLConnectionProfile>>(json) ?? new())
                    {
                        profile.Password = ReadPassword(profile.Name);
                        profiles.Add(profile);
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable settings: start with no profiles.
            }
            // After an error, the profiles added before it are still returned.
            return profiles;
        }

        private void StoreProfiles()
        {
            // Writes the whole list every time, replacing the previous value under the key.
            SettingService.Set(ProfilesSettingKey, JsonSerializer.Serialize(Profiles.ToList()));
        }

        private static string ReadPassword(string profileName)
        {
            try
            {
                // Retrieve throws when no credential of this resource and name exists, which ends
                // in null.
                var credential = new Windows.Security.Credentials.PasswordVault().Retrieve(PasswordVaultResource, profileName);
                // Loads the secret into the credential before Password is read.
                credential.RetrievePassword();
                return credential.Password;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void StorePassword(string profileName, string password)
        {
            try
            {
                var vault = new Windows.Security.Credentials.PasswordVault();
                try
                {
                    // The old entry is removed first so that a null or empty password leaves no
                    // stale one behind.
                    vault.Remove(vault.Retrieve(PasswordVaultResource, profileName));
                }
                catch (Exception)
                {
                    // No stored password yet.
                }

                if (!string.IsNullOrEmpty(password))
                    vault.Add(new Windows.Security.Credentials.PasswordCredential(PasswordVaultResource, profileName, password));
            }
            catch (Exception)
            {
                // The vault is not available: the password is kept for this session only.
            }
        }
    }
}
