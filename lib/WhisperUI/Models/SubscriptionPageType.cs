namespace WhisperUI
{
    /// <summary>What SubscriptionPage shows (SubscriptionPageViewModel.PageType; navigation parameter "List" selects List).</summary>
    public enum SubscriptionPageType
    {
        Default,
        List,
        ReceivingRemote,
    }
}
