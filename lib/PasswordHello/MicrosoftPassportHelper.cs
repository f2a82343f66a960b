using Windows.Security.Credentials;

namespace PasswordHello.Services
{
    /// <summary>Windows Hello ("Microsoft Passport") checks that guard the password vault.</summary>
    public static class MicrosoftPassportHelper
    {
        const string AccountId = "PasswordHello";

        /// <summary>Stand-in for Windows Hello where it can't be had (off Windows, tests): when set, it answers both checks
        /// (true = Hello is set up and the user verified).</summary>
        public static Func<Task<bool>> StandIn { get; set; }

        /// <summary>True when Windows Hello is set up on this device.</summary>
        public static async Task<bool> MicrosoftPassportAvailableCheckAsync()
        {
            try
            {
                if (StandIn != null) return await StandIn();
                return await KeyCredentialManager.IsSupportedAsync();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Asks the user to verify with Windows Hello (creates the app's key); true when the user verified.</summary>
        public static async Task<bool> CreatePassportKeyAsync()
        {
            try
            {
                if (StandIn != null) return await StandIn();
                var result = await KeyCredentialManager.RequestCreateAsync(AccountId, KeyCredentialCreationOption.ReplaceExisting);
                return result.Status == KeyCredentialStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
