/*
 * Builds the subtitle search page in code and binds it to SubhubPageViewModel. The query box is
 * two-way bound to QueryText, the three buttons run the view model's search, pick and playback
 * commands, a text line shows SelectedMediaFilePath, the list shows Messages by Title, and a ring
 * follows IsBusy. List selection is pushed into VM.SelectedItem by an event handler rather than a
 * binding. LoadAsync runs on every Loaded.
 */
using System.Linq;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;

namespace WhisperUI.Apps.Downloader;

/// <summary>
/// The subtitle search page of the subtitle downloader: a name or the picked video, the search button and the
/// subtitles found (<see cref="SubhubPageViewModel"/>). Built in code; the app has no XAML for it.
/// </summary>
public sealed class SubhubPage : Page
{
    public SubhubPageViewModel VM = IOC.Container.GetInstance<SubhubPageViewModel>();

    public SubhubPage()
    {
        // XamlRoot is null until the page is in the visual tree, so the view model asks for it
        // when it needs it instead of getting it now.
        VM.GetXamlRootCallback = () => XamlRoot;

        var queryBox = new TextBox { PlaceholderText = "Movie or episode name", MinWidth = 300 };
        // PropertyChanged pushes each keystroke into QueryText, so the search command sees the
        // current text without the box losing focus.
        queryBox.SetBinding(TextBox.TextProperty, new Binding { Source = VM, Path = new PropertyPath(nameof(VM.QueryText)), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        // The "Search" button runs DownloadNowCommand.
        var searchButton = new Button { Content = "Search", Command = VM.DownloadNowCommand };
        var pickButton = new Button { Content = "Pick video", Command = VM.PickLocalFileCommand };
        var playButton = new Button { Content = "Play", Command = VM.PlaybackCommand };

        var fileText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        fileText.SetBinding(TextBlock.TextProperty, new Binding { Source = VM, Path = new PropertyPath(nameof(VM.SelectedMediaFilePath)), Mode = BindingMode.OneWay });

        var bar = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        bar.Children.Add(queryBox);
        bar.Children.Add(searchButton);
        bar.Children.Add(pickButton);
        bar.Children.Add(playButton);

        var list = new ListView { ItemsSource = VM.Messages, DisplayMemberPath = nameof(SubhubPageItemViewModel.Title), SelectionMode = ListViewSelectionMode.Single };
        // Selection flows one way into the view model; no selection, or an item of another type,
        // sets SelectedItem to null.
        list.SelectionChanged += (s, e) => VM.SelectedItem = list.SelectedItem as SubhubPageItemViewModel;

        var ring = new ProgressRing();
        ring.SetBinding(ProgressRing.IsActiveProperty, new Binding { Source = VM, Path = new PropertyPath(nameof(VM.IsBusy)), Mode = BindingMode.OneWay });

        var grid = new Grid { Padding = new Thickness(24), RowSpacing = 12 };
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.Children.Add(bar);
        Grid.SetRow(fileText, 1);
        grid.Children.Add(fileText);
        Grid.SetRow(list, 2);
        grid.Children.Add(list);
        // The ring shares row 2 with the list and, added later, is drawn over it.
        Grid.SetRow(ring, 2);
        grid.Children.Add(ring);
        Content = grid;

        // This handler is never detached, so LoadAsync runs each time the page is loaded.
        Loaded += async (s, e) => await VM.LoadAsync();
    }
}
