using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace dalnefen.Toolkit14;

/// <summary>Shows an element over the current page (modal presenter) and removes it again.</summary>
public interface IUIElementPresenter
{
    void Present(UIElement element);
    void DismissPresented();
}

/// <summary>Navigation of the stacked page frames (droid style root page).</summary>
public interface IPageNavigator
{
    bool TryGoBack();
    bool TryClose();
    void NavigateToPage(Type page, object parameter, object payload);
}

/// <summary>Gives the view models access to the pages that are currently shown.</summary>
public interface IPageAccessor
{
    WhisperUI.MockPlaylistPage PlaylistPage { get; set; }
    WhisperUI.MockShellPage ShellPage { get; set; }
    WhisperUI.MockMovieDetailPage CurrentMovieDetailPage { get; set; }
    void Navigate(Type page, object parameter);
}

/// <summary>Control that can show a skeleton (placeholder) look while its data loads.</summary>
public interface ISupportSkeletonMode
{
    bool IsSkeletonMode { get; set; }
}

/// <summary>Control showing one title that can be pointed at another title / size / progress.</summary>
public interface IIMDbUpdater
{
    void UpdateIMDbID(string imdbId);
    void UpdateSize(int width, int height);
    void UpdateIContinue(IIMDbProgress item);
}

public class UIViewLazyerEventArgs : EventArgs
{
    public SetttingsGroup Group { get; set; }
    public object Payload { get; set; }
}

/// <summary>A view created on demand (e.g. the content of a settings entry).</summary>
public interface IUIViewLazyer
{
    string Id { get; }
    UIElement CreateView { get; }
    IIndicator Indicator { get; set; }
    event EventHandler<UIViewLazyerEventArgs> Selected;
}

/// <summary>Builds context menus for the movie pages (no members are called by the app yet).</summary>
public interface IContextMenuBuilder
{
}

public class SettingsEntrySelectEventArgs : EventArgs
{
    public SetttingsGroup.Item SelectedItem { get; set; }
    public SetttingsGroup Group { get; set; }
}

/// <summary>An entry of a page's action menu.</summary>
public class ActionItem
{
    public string Label { get; set; }
    public string Icon { get; set; }
    public Action Action { get; set; }

    public override string ToString() => Label ?? base.ToString();
}

/// <summary>Marker for view models that show the user's playlists.</summary>
public interface IPlaylistsDetail
{
}

/// <summary>The spec table of a title (shown by MovieSpecControl).</summary>
public class TitleSpecs
{
    public string Title { get; set; }
    public string OriginalTitle { get; set; }
    public string Plot { get; set; }
    public string Genre { get; set; }
    public string Director { get; set; }
    public string Runtime { get; set; }
    public string Released { get; set; }
    public string Rated { get; set; }
    public string Production { get; set; }
    public string Actors { get; set; }
    public string Awards { get; set; }
    public string BoxOffice { get; set; }

    /// <summary>Fills (or creates) the specs from what is known of the title; returns null when nothing is known.</summary>
    public static TitleSpecs TryCreate(TitleSpecs existing, IMovieBasic basic, IMovieDetail detail)
    {
        if (basic == null && detail == null)
            return existing;
        var s = existing ?? new TitleSpecs();
        s.Title = detail?.Title ?? basic?.Title ?? s.Title;
        s.OriginalTitle = detail?.OriginalTitle ?? s.OriginalTitle;
        s.Plot = basic?.Plot ?? s.Plot;
        if (basic?.Genres is { Length: > 0 } g)
            s.Genre = string.Join(", ", g);
        if (basic?.Directors is { Length: > 0 } d)
            s.Director = string.Join(", ", d);
        var minutes = detail?.RuntimeMinutes ?? basic?.Duration;
        if (minutes.HasValue)
            s.Runtime = $"{minutes} min";
        var year = detail?.StartYear ?? basic?.Year;
        if (year.HasValue)
            s.Released = year.Value.ToString();
        return s;
    }

    /// <summary>Adds the values that only the external (OMDb style) record has.</summary>
    public void Apply(string actors, string awards, string boxOffice)
    {
        if (!string.IsNullOrWhiteSpace(actors)) Actors = actors;
        if (!string.IsNullOrWhiteSpace(awards)) Awards = awards;
        if (!string.IsNullOrWhiteSpace(boxOffice)) BoxOffice = boxOffice;
    }
}

/// <summary>Handles one runtime config type (debrid, ftp, aria2 ...): root folder, streams, downloads, native handlers.</summary>
public interface IRuntimeConfigHandler
{
    string RuntimeType { get; }
    dalnefen.ScorpioPlayer.Core.IPlayListFolder CreateRootFolder(dalnefen.ScorpioPlayer.Core.PlayListFolderRuntimeConfigHandlerContext context);
    Task<dalnefen.ScorpioPlayer.Core.INamedRandomAccessStream> CreatePlaybackStreamAsync(dalnefen.ScorpioPlayer.Core.CreateStreamRuntimeConfigHandlerContext context);
    Task<string> DownloadAsync(dalnefen.ScorpioPlayer.Core.DownloadRuntimeConfigHandlerContext context);
    void InitDelegateMediaCategorizer();
    void InitNativeHandler(dalnefen.ScorpioPlayer.Core.NativeHandlerRuntimeConfigHandlerContext context);
}

/// <summary>Chromecast / Google TV receivers found on the network.</summary>
public interface IGoogleTV
{
    event EventHandler ConnectionChanged;
    bool IsCasting { get; }
    Task<WhisperUI.GoogleTVItem[]> GetItemsAsync();
    void SelectItem(string name);
    void Clear();
    void PlayItem(string url, string title, string contentType = null, IIMDbProgress progress = null, long duration = 0L, long startSec = 0, WhisperUI.HLSParameter parameter = null);
}

/// <summary>The cast button menu: pick a receiver, stop casting.</summary>
public interface ICastManager
{
    IUIElementPresenter UIElementPresenter { get; set; }
    event EventHandler IsCastingChanged;
    Task ShowMenuAsync(FrameworkElement showAt = null, UIElementCollection parent = null, Action<Control> callback = null);
    void StopCast();
}
