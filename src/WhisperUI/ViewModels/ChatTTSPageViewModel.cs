/*
 * View models for a Windows App SDK front end live here: a text-to-speech editor that turns typed
 * text into an ordered list of message blocks, a collection page that loads playlists, a record of
 * inference settings and a conversation-style menu entry. In the editor, text enters through
 * InputMessage and SendCommand, which reads it either as timed JSON segments or as one whole
 * message. CreateMessageBlock wraps each piece and wires the block's own move, add, duplicate and
 * delete requests back into Messages. SaveProjectCommand writes Messages into SelectedItem's
 * project file, and LoadAsync rebuilds blocks from it. UpdateRootList is invoked after changes so
 * the view can redraw the list.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using Newtonsoft.Json;
using ParallaxGalleryControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.Imaging;
using Windows.Media.Core;
using Windows.Media.Playback;
using System.Threading.Tasks;
using Windows.UI.Core;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Runtime;
using System.Xml.Linq;
using Apps.ChatGPT.Services;
using Windows.ApplicationModel;
using System.Net.Http;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Controls;
using static dalnefen.Toolkit.Extension;

namespace WhisperUI;

public class ChatTTSPageViewModel : ViewModelBase
{
    /// <summary>
    /// Assigned in the constructor, so it always refers to the most recently constructed instance.
    /// </summary>
    public static ChatTTSPageViewModel Instance;
    public XamlCommand<string> SaveProjectCommand;
    public XamlCommand<string> GenerateAllCommand;
    public XamlCommand<string> RefreshCommand;
    public XamlCommand<string> BreakdownCommand;
    public XamlCommand<string> SendCommand;
    public XamlCommand<string> StopRespondingCommand;
    public Func<string> GetTextCallback;
    public Action<string> SetTextCallback;
    /// <summary>
    /// Backing field for InputMessage.
    /// </summary>
    string myVar;
    public Func<XamlRoot> GetXamlRootCallback;
    public Action UpdateRootList;
    /// <summary>
    /// Invoked by StopRespondingCommand; while it is null that command does nothing.
    /// </summary>
    Action _cancelResponseCallback;
    /// <summary>
    /// List order is the block order the editor shows and the order SaveProjectCommand writes to
    /// the project.
    /// </summary>
    public ObservableCollection<TTSMessageBlock> Messages = new ObservableCollection<TTSMessageBlock>();
    public ChatTTSPageViewModel(INavigation navigation, ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
    {
        Instance = this;
        Navigation = navigation;
        this.customEvent = customEvent;
        WindowAccessor = windowAccessor;
        MediaPlayerInstance = mediaPlayerInstance;
        this.UseLocalDispather = true;
        InitCommands();
    }
    public string SuggestFile { get; set; }

    /// <summary>
    /// A value ending in a line break counts as a submit rather than an edit. For example, with
    /// "Hi" already stored and "Hi\r\n" arriving, the stored "Hi" is kept and sent. Only when
    /// nothing is stored yet is the incoming value kept first, with carriage returns trimmed.
    /// </summary>
    public string InputMessage
    {
        get => myVar;
        set
        {
            if (value.EndsWith('\r') || value.EndsWith("\r\n") || value.EndsWith(Environment.NewLine))
            {
                if (myVar.IsEmptyItems())
                {
                    myVar = value?.Trim('\r');
                }
                // Null-conditional because commands exist only after InitCommands has run.
                SendCommand?.Execute(null);
            }
            else
            {
                Set(ref myVar, value);
            }
        }
    }

    void InitCommands()
    {
        // Shows the breakdown settings dialog; on OK it splits InputMessage by
        // AppGlobalSettings.TextBreakdownMethod, rewraps the pieces as timed JSON and sends them
        // as separate blocks. The trailing arguments tie the command's availability to
        // InputMessage being non-empty.
        BreakdownCommand = new XamlCommand<string>(async _ =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_BreakdownCommand");
            var d = new SettingsUINavigationController(await SettingsUIHelper.GetByNameAsync("ttsbreakdown.json"));
            await WinUI3Helper.DisplayDialogAsync(this.GetXamlRootCallback.Invoke(),
                "LocoTTS_MessageBreakdownTool", d,
                new WinUI3Helper.DialogButtonAction("Code_OK".Translate(), async () =>
                {
                    string[] source = null;
                    using var busy = MakeBusy();
                    // "Auto" and "NewLine" both split on line breaks.
                    if (AppGlobalSettings.TextBreakdownMethod == "Auto" || AppGlobalSettings.TextBreakdownMethod == "NewLine")
                    {
                        source = SplitLine(InputMessage);
                    }
                    if (AppGlobalSettings.TextBreakdownMethod == "NumberDecimalSeparator")
                    {
                        var cultureInfo = CultureInfo.CurrentCulture;
                        // Splits on the current culture's decimal separator; under en-US,
                        // "One.Two" becomes ["One", "Two"].
                        source = InputMessage.Split(new[] { cultureInfo.NumberFormat.NumberDecimalSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    if (AppGlobalSettings.TextBreakdownMethod == "AILLM")
                    {
                        // The model is asked to return one sentence per line; if it returns
                        // nothing, source stays null and nothing is sent.
                        var tr = await GroqGPTClient.InferStaticAsync("You are a Text Teardown Tool, break down user input message into small chunks sentences for each line, do not include the number at the begin, do not include your response or greeting, only output the input message", InputMessage, customEvent);
                        if (tr.IsNotEmptyItems())
                        {
                            source = SplitLine(tr);
                        }
                    }
                    if (AppGlobalSettings.TextBreakdownMethod == "JSONArray")
                    {
                        // Expects InputMessage to hold a JSON array of strings.
                        source = InputMessage.FromJSONObject<string[]>();
                    }
                    // Custom splitting runs only when a non-empty separator string is configured.
                    if (AppGlobalSettings.TextBreakdownMethod == "Custom" && AppGlobalSettings.TextBreakdownString.IsNotEmptyItems())
                    {
                        source = InputMessage.Split(new[] { AppGlobalSettings.TextBreakdownString }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    if (source.IsNotEmptyItems())
                    {
                        // Trims every piece and drops blank ones, so [" a ", "", "b"] becomes
                        // ["a", "b"]; if every piece is blank the array ends up empty and the next
                        // check stops.
                        source = source.Select((string c) => c.Trim()).Where((string c) => c.IsNotEmptyItems()).ToArray();
                    }
                    if (source.IsNotEmptyItems())
                    {
                        var whisperTimedJSON = new WhisperTimedJSON();
                        // Only Text is set, so the blocks SendCommand builds from these segments
                        // get default start times and durations.
                        whisperTimedJSON.Segments = source.Select(c => new WhisperTimedJSON.Segment
                        {
                            Text = c
                        }).ToArray();
                        InputMessage = whisperTimedJSON.ToJSONString(true, true);
                        SendCommand.Execute(null);
                    }
                }, null),
                null,
                null);
        }, this, new[] { nameof(InputMessage) }, new Func<object, bool>[] { x => InputMessage.IsNotEmptyItems() });
        RefreshCommand = new XamlCommand<string>((_) =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_RefreshCommand");
            using var busy = MakeBusy();
            // Makes no change to Messages; it only asks the view to rebuild.
            UpdateRootList?.Invoke();
        });
        GenerateAllCommand = new XamlCommand<string>(async (_) =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_GenerateAllCommand");
            using var busy = MakeBusy();
            if (Messages.IsNotEmptyItems())
            {
                // Blocks without a generator are skipped; the rest run one after another, each
                // awaited before the next starts, and an exception stops the remaining ones.
                var t = Messages.Where((c) => c.RequestGenerateAsync != null);
                foreach (var item in t)
                {
                    await item.RequestGenerateAsync.Invoke();
                }
            }
        });
        SaveProjectCommand = new XamlCommand<string>(async _ =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_SaveProjectCommand");
            using var busy = MakeBusy();
            // Needs a selected project; when Messages is empty nothing is written.
            if (Messages.IsNotEmptyItems() && SelectedItem != null)
            {
                // Replaces the project's whole block array with the current Messages, mapping
                // ActiveFileName to FileName.
                SelectedItem.Project.Blocks = Messages.Select((c) => new TTSBlock
                {
                    Message = c.Message,
                    StartTime = c.StartTime,
                    Duration = c.Duration,
                    FileName = c.ActiveFileName,
                    TranslateX = c.TranslateX,
                }).ToArray();
                await GlobalApp.WriteAllTextAsync(SelectedItem.Path, SelectedItem.Project.ToJSONString(true, true));
            }
        });


        StopRespondingCommand = new XamlCommand<string>(async (_) =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_StopRespondingCommand");
            using var busy = MakeBusy();

            _cancelResponseCallback?.Invoke();

        });
        SendCommand = new XamlCommand<string>(async (_) =>
        {
            using var op = this.customEvent.StartOp("ChatTTSPageViewModel_SendCommand");
            using var busy = MakeBusy();

            // Submits only when there is text and no response is in progress.
            if (!string.IsNullOrEmpty(InputMessage) && !IsResponding)
            {
                var message = InputMessage;
                // Cleared before parsing, so the input box is empty again before any block is
                // added.
                InputMessage = string.Empty;
                // Input that fails to parse as timed JSON, or has no segments, falls through to
                // the single-block branch.
                var jsobj = message.TryFromJSONObject<WhisperTimedJSON>();
                if (jsobj?.Segments is var lst && lst.IsNotEmptyItems())
                {
                    foreach (var item in lst.Where((c) => c.Text.IsNotEmptyItems()))
                    {
                        // Duration is end minus start; a segment from 1.5 s to 4 s gives a 2.5 s
                        // block. Segments with empty text are skipped.
                        var item2 = CreateMessageBlock(item.Text, item.StartTime, item.EndTime - item.StartTime, null, 0);
                        Messages.Add(item2);
                    }
                }
                else
                {
                    var item = CreateMessageBlock(message, TimeSpan.Zero, TimeSpan.Zero, null, 0);
                    Messages.Add(item);
                }
            }

            // Runs even when nothing was added.
            UpdateRootList?.Invoke();
        });
    }

    /// <summary>
    /// Builds a block and subscribes to its messages; the handler captures the block and finds its
    /// current position with IndexOf each time, so it keeps working after the block moves.
    /// </summary>
    TTSMessageBlock CreateMessageBlock(string msg, TimeSpan timeSpan, TimeSpan duration, string fileName, double translateX)
    {
        var block = new TTSMessageBlock
        {
            Message = msg,
            StartTime = timeSpan,
            Duration = duration,
            ActiveFileName = fileName,
            TranslateX = translateX
        };
        block.MessageReceived += async (a, b) =>
        {
            if (b.Message == "UpCommand")
            {
                var index = Messages.IndexOf(block);
                Messages.Remove(block);
                // Max keeps the first block at index 0; a block at index 3 is removed and
                // reinserted at 2.
                Messages.Insert(Math.Max(0, index - 1), block);
            }
            if (b.Message == "DownCommand")
            {
                var index = Messages.IndexOf(block);
                Messages.Remove(block);
                // Removal shrinks Count first, so the last block stays last: with 5 blocks and
                // index 4, Min(5, 4) puts it back at 4.
                Messages.Insert(Math.Min(index + 1, Messages.Count), block);
            }
            if (b.Message == "AddCommand")
            {
                var index = Messages.IndexOf(block);
                // Inserts an empty block directly after this one.
                Messages.Insert(Math.Min(index + 1, Messages.Count), CreateMessageBlock(string.Empty, TimeSpan.Zero, TimeSpan.Zero, null, 0));
            }
            if (b.Message == "DuplicateCommand")
            {
                var index = Messages.IndexOf(block);
                // The copy keeps the message, duration and file but starts at zero with TranslateX
                // reset to zero.
                Messages.Insert(Math.Min(index + 1, Messages.Count), CreateMessageBlock(block.Message, TimeSpan.Zero, block.Duration, block.ActiveFileName, 0));

            }
            if (b.Message == "DeleteCommand")
            {
                Messages.Remove(block);
            }
            // Runs after every message, including ones none of the branches above handles.
            UpdateRootList?.Invoke();
        };
        return block;
    }

    TTSProjectViewModel _item;
    /// <summary>
    /// The project that LoadAsync reads blocks from and SaveProjectCommand writes back to.
    /// </summary>
    public TTSProjectViewModel SelectedItem
    {
        get => _item;
        set
        {
            Set(ref _item, value);
        }
    }

    /// <summary>
    /// The getter returns an empty string when no project is selected. The setter ignores empty
    /// values and renames only a project whose name is already non-null.
    /// </summary>
    public string ProjectName
    {
        get => SelectedItem?.Project?.ProjectName ?? string.Empty;
        set
        {
            if (value.IsNotEmptyItems())
            {
                if (SelectedItem?.Project?.ProjectName != null)
                {
                    SelectedItem.Project.ProjectName = value;
                }

            }
        }

    }

    public INavigation Navigation { get; }
    public IWindowAccessor WindowAccessor { get; }
    public IMediaPlayerInstance MediaPlayerInstance { get; }
    bool _isResponding;
    bool _isReady;
    public bool IsResponding
    {
        get => _isResponding;
        set
        {
            Set(ref _isResponding, value);
        }
    }
    public bool IsReady
    {
        get => _isReady;
        set
        {
            Set(ref _isReady, value);
        }
    }
    public string SessionID { get; set; }
    private readonly ICustomEvent customEvent;

    /// <summary>
    /// Creates a new SessionID on each load, then appends blocks rebuilt from the selected project
    /// to Messages without clearing it first.
    /// </summary>
    public override async Task LoadAsync()
    {
        using var op = MakeBusy();
        using var _ = this.customEvent.StartOp("ChatTTSPageViewModel_LoadAsync");
        SessionID = Guid.NewGuid().ToString();

        IsReady = true;
        var messages = SelectedItem?.Project?.Blocks;
        if (messages.IsNotEmptyItems())
        {
            var k = messages.Select((c) => CreateMessageBlock(c.Message, c.StartTime, c.Duration, c.FileName, c.TranslateX)).ToArray();
            Messages.AddRangeEX(k);
            UpdateRootList?.Invoke();
        }
    }

    /// <summary>
    /// Splits with StreamReader.ReadLine, which breaks on "\r", "\n" or "\r\n" and yields no empty
    /// entry after a final line break: "a\r\nb\n\nc" gives ["a", "b", "", "c"]. Returns null for
    /// null or empty input.
    /// </summary>
    internal static string[] SplitLine(string textBlock)
    {
        if (textBlock.IsNotEmptyItems())
        {
            var streamReader = new StreamReader(textBlock.GenerateStreamFromString());
            List<string> list = new List<string>();
            while (true)
            {
                var text = streamReader.ReadLine();
                if (text == null)
                {
                    break;
                }

                list.Add(text);
            }

            return list.ToArray();
        }

        return default;
    }
}

/// <summary>
/// Loads collection playlists for the collection page, preferring the cached set in shuffled order
/// and falling back to the service.
/// </summary>
public class CollectionPageViewModel : ViewModelBase
{
    readonly IPageAccessor _pageAccessor;
    readonly ISPIMDbService _spservice;

    public SimpleCommand OpenPeopleCommand;
    object _item;
    ObservableCollection<IItem> _items;
    MoviesFinder.CollectionPlaylist[] _colle;

    public CollectionPageViewModel(
        IPageAccessor pageAccessor,
        ICustomEvent customEvent,
        ISPIMDbService sPIMDbService,
        INavigation navigation)
    {
        InitCommands();
        _pageAccessor = pageAccessor;
        this.CustomEvent = customEvent;
        _spservice = sPIMDbService;
        Navigation = navigation;
    }

    void InitCommands()
    {
        OpenPeopleCommand = new SimpleCommand(async (_) =>
        {
        });
    }

    public object SelectedItem
    {
        get => _item;
        set => Set(ref _item, value);
    }

    public ObservableCollection<IItem> Items
    {
        get => _items;
        set => Set(ref _items, value);
    }


    public ICustomEvent CustomEvent { get; }
    public INavigation Navigation { get; }
    public IPageAccessor PageAccessor => _pageAccessor;
    public MoviesFinder.CollectionPlaylist[] Collections
    {
        get => _colle;
        set => Set(ref _colle, value);
    }
    public bool ForIOS { get; set; }
    /// <summary>
    /// Filled only when ForIOS is set before LoadAsync runs.
    /// </summary>
    public CollectionItem[] CItems { get; set; }

    public override async Task LoadAsync()
    {
        try
        {
            IsBusy = true;
            CustomEvent.TrackView(CustomPageViewNames.CollectionPage, new Dictionary<string, string>());
            using var op = CustomEvent.StartOp("CollectionPageViewModel_LoadAsync");
            MoviesFinder.CollectionPlaylist[] result = null;
            if (HomeCache.CollectionPlaylistPlaylists.IsNotEmptyItems())
            {
                // Shuffles a copy, so HomeCache's own order is left as it is.
                var list = HomeCache.CollectionPlaylistPlaylists.ToList();
                list.Shuffle();
                result = list.ToArray();
            }
            // The service is queried only when the cache had nothing.
            result ??= await _spservice.GetCollectionPopularAsync();
            // An empty result leaves Collections and Items at their previous values.
            if (result.IsNotEmptyItems())
            {
                Collections = result;
                var collectionItems = result.Select((c) => CollectionItem.Create(c)).ToArray();
                Items = new ObservableCollection<IItem>(collectionItems);
                if (ForIOS)
                {
                    CItems = collectionItems;
                }

            }
        }
        catch (Exception)
        {

        }
        finally
        {
            IsBusy = false;
        }
    }
}

/// <summary>
/// Sampling settings with defaults, so callers can override single values, as in new
/// TheInferenceParams(TopK: 20). The Deconstruct method below allows positional unpacking such as
/// var (t, p, k, r, m, n) = value.
/// </summary>
public record TheInferenceParams
{
    public TheInferenceParams(float Temperature = 0.7f, float TopP = 0.4f, int TopK = 40, float RepeatPenalty = 1.18f, int MaxTokens = 4096, int RepeatLastTokensCount = 64) => (this.Temperature, this.TopP, this.TopK, this.RepeatPenalty, this.MaxTokens, this.RepeatLastTokensCount) = (Temperature, TopP, TopK, RepeatPenalty, MaxTokens, RepeatLastTokensCount);


    public float Temperature { get; init; }
    public float TopP { get; init; }
    public int TopK { get; init; }
    public float RepeatPenalty { get; init; }
    public int MaxTokens { get; init; }
    public int RepeatLastTokensCount { get; init; }

    public void Deconstruct(out float Temperature, out float TopP, out int TopK, out float RepeatPenalty, out int MaxTokens, out int RepeatLastTokensCount)
    {
        Temperature = this.Temperature;
        TopP = this.TopP;
        TopK = this.TopK;
        RepeatPenalty = this.RepeatPenalty;
        MaxTokens = this.MaxTokens;
        RepeatLastTokensCount = this.RepeatLastTokensCount;
    }
}

/// <summary>
/// A menu entry that pairs a key and display name with inference settings; only Selected and IsOpen
/// raise change notifications.
/// </summary>
public class ConversationStyleMenuItem : ViewModelBase, ITranslatable
{
    public string Key { get; set; }

    public string DisplayName { get; set; }

    public TheInferenceParams Params { get; set; }

    public ITranslatable Subtitle { get; set; }

    public int ColorProfile { get; set; }

    /// <summary>
    /// Computed on each read; setting Subtitle raises no change event for it.
    /// </summary>
    public bool HasSubtitle => Subtitle != null;

    bool _selected;
    public bool Selected
    {
        get { return _selected; }
        set
        {
            Set(ref _selected, value);
        }
    }

    bool _isOpen;
    public bool IsOpen
    {
        get { return _isOpen; }
        set
        {
            Set(ref _isOpen, value);
        }
    }



    public string WhisperModelName { get; set; }

}
