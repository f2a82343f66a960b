using Windows.Security.Credentials;

namespace PasswordHello.Services
{
    /// <summary>Windows Hello ("Microsoft Passport") checks that guard the password vault.</summary>
    public static class MicrosoftPassportHelper
    {
        const string AccountId = "PasswordHello";

        /// <summary>True when Windows Hello is set up on this device.</summary>
        public static async Task<bool> MicrosoftPassportAvailableCheckAsync()
        {
            try
            {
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
