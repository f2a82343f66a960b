namespace WhisperUI
{
    /// <summary>The account data of a "Sign in with Apple" login.</summary>
    public class AppleAccount
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
