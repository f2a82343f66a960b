namespace WhisperUI;

/// <summary>Rates a new password from 0 (empty) to 7 (strong); the login page shows score / 7 as the strength bar.</summary>
public static class PasswordAdvisor
{
    public static int CheckScore(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return 0;
        }
        var score = 1;
        if (password.Length >= 8) score++;
        if (password.Length >= 12) score++;
        if (password.Any(char.IsLower) && password.Any(char.IsUpper)) score++;
        if (password.Any(char.IsDigit)) score++;
        if (password.Any(c => !char.IsLetterOrDigit(c))) score++;
        if (password.Length >= 16) score++;
        return score;
    }
}
