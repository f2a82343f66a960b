namespace TPlayer.Services
{
    /// <summary>Orders of the download list (chosen by name from the sort menu).</summary>
    public enum DownloadListSortBy
    {
        Default,
        Name,
        Size,
        Progress,
        AddedDate,
    }

    /// <summary>Another app of the maker promoted on the download page.</summary>
    public interface IPromoteAppItem
    {
        string Title { get; }
        string Description { get; }
        string Icon { get; }
        /// <summary>Store / download link of the app.</summary>
        string Url { get; }
    }
}
