namespace WhisperUI
{
    /// <summary>Conversation styles of the chat (ConversationStyleMenuItem.ColorProfile, saved in AppGlobalSettings.ConversationStyleProfileID; 0 = default).</summary>
    public enum ConversationColorProfileEnum
    {
        Balanced = 0,
        Precise = 1,
        Creative = 2,
        Customize = 3,
    }
}
