/*
 * Holds saved logins as Account objects that raise PropertyChanged on each real change, and keeps
 * them in one JSON file under the user's local app data. Every AccountService call takes the same
 * lock, reads the whole file, changes the list in memory and writes it all back. Lists from
 * GetAccounts are therefore fresh copies, and edits to them are stored only through Update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace PasswordHello.Models
{
    /// <summary>One saved login: name, description, site address, user name and (encrypted) password.</summary>
    public class Account : INotifyPropertyChanged
    {
        private string _name, _description, _url, _userName, _password;

        /// <summary>
        /// Each new object gets a fresh GUID. When JSON is read, a stored Id replaces it.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public string Name { get => _name; set => Set(ref _name, value); }
        public string Description { get => _description; set => Set(ref _description, value); }
        public string Url { get => _url; set => Set(ref _url, value); }
        public string UserName { get => _userName; set => Set(ref _userName, value); }

        /// <summary>The password as stored (encrypted with <see cref="PasswordHello.PasswordService"/>).</summary>
        public string Password { get => _password; set => Set(ref _password, value); }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Strings compare by value, so assigning equal text raises nothing. The event carries the
        /// name of the calling property.
        /// </summary>
        private void Set(ref string field, string value, [CallerMemberName] string name = null)
        {
            if (field == value) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

namespace PasswordHello.Services
{
    using PasswordHello.Models;

    /// <summary>Keeps the accounts in a JSON file in the user's local app data.</summary>
    public static class AccountService
    {
        /// <summary>
        /// Serialises the read-change-write of the file, but only among threads of this process.
        /// </summary>
        private static readonly object Sync = new();

        private static string FilePath
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PasswordHello");
                // Creates the folder if it is missing, on every access, so Load and Save never
                // meet a missing directory.
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "accounts.json");
            }
        }

        private static List<Account> Load()
        {
            var file = FilePath;
            if (!File.Exists(file)) return new List<Account>();
            // A file holding only JSON null gives an empty list instead of null. Malformed text is
            // not caught here.
            return JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(file)) ?? new List<Account>();
        }

        private static void Save(List<Account> accounts) =>
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(accounts, Formatting.Indented));

        public static List<Account> GetAccounts()
        {
            lock (Sync) return Load();
        }

        public static void Add(Account account)
        {
            if (account == null) return;
            lock (Sync)
            {
                var accounts = Load();
                // Ids stay unique in the file. An empty Id, or one already stored (for example
                // when the same object is added twice), is replaced on the caller's own object by
                // a new GUID before saving.
                if (string.IsNullOrEmpty(account.Id) || accounts.Any(a => a.Id == account.Id))
                    account.Id = Guid.NewGuid().ToString();
                accounts.Add(account);
                Save(accounts);
            }
        }

        /// <summary>Replaces the stored account with the same id (adds it when it is not stored yet).</summary>
        public static void Update(Account account)
        {
            if (account == null) return;
            lock (Sync)
            {
                var accounts = Load();
                // Matches on Id only. The stored entry is replaced by the given object as a whole.
                var index = accounts.FindIndex(a => a.Id == account.Id);
                if (index >= 0) accounts[index] = account;
                else accounts.Add(account);
                Save(accounts);
            }
        }

        public static void Remove(Account account)
        {
            if (account == null) return;
            lock (Sync)
            {
                var accounts = Load();
                // The file is rewritten only when at least one entry had that Id. Otherwise
                // nothing is written.
                if (accounts.RemoveAll(a => a.Id == account.Id) > 0)
                    Save(accounts);
            }
        }
    }
}
