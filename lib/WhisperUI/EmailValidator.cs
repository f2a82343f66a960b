using System.Net.Mail;

namespace WhisperUI;

/// <summary>Checks the e-mail address typed on the login page.</summary>
public static class EmailValidator
{
    public static bool EmailIsValid(string email)
    {
        if (string.IsNullOrWhiteSpace(email))
        {
            return false;
        }
        var text = email.Trim();
        return MailAddress.TryCreate(text, out var address)
            && address.Address == text
            && address.Host.Contains('.')
            && !address.Host.StartsWith('.')
            && !address.Host.EndsWith('.');
    }
}
