/*
 * A WinUI control that acts as a deck item for opening a web link. LoadAsync reads Link, Title and
 * Id from a JSON object, keeps that object for GetPayload, and passes the title to the handler's
 * text callback. SaveAsync writes these values out again with the location and plugin, and
 * ExecuteAsync opens the link with the system launcher. Changes to Title and Link are also raised
 * as PropertyChanged events.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using static System.SystemExtension;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.System;

#pragma warning disable CS8618

namespace WhisperUI;

[DisplayName("Website")]
[SoftDeckCategory("System")]
public sealed partial class SoftDeckPluginWebsiteControl : UserControl, ISoftDeckPluginItemExecuter, ISoftDeckPluginItemSaver, ISoftDeckPluginItem, INotifyPropertyChanged, ISoftDeckPluginItemLoader
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(SoftDeckPluginWebsiteControl), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(object), typeof(SoftDeckPluginWebsiteControl), new PropertyMetadata(default(object)));

    public static readonly DependencyProperty LinkProperty = DependencyProperty.Register(nameof(Link), typeof(string), typeof(SoftDeckPluginWebsiteControl), new PropertyMetadata(default(string)));

    private JObject _payload;

    public SoftDeckPluginWebsiteControl()
    {
        InitializeComponent();
        // Dependency property changes do not raise PropertyChanged by themselves, so only Title
        // and Link are relayed here; Source has no such callback.
        RegisterPropertyChangedCallback(TitleProperty, (a, b) => { PropertyChanged?.Invoke(this, new("Title")); });
        RegisterPropertyChangedCallback(LinkProperty, (a, b) => { PropertyChanged?.Invoke(this, new("Link")); });
    }

    public string Id { get; set; }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public object Source
    {
        get => GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public string Link
    {
        get => (string)GetValue(LinkProperty);
        set => SetValue(LinkProperty, value);
    }

    public async Task ExecuteAsync()
    {
        if (Uri.TryCreate(Link, UriKind.Absolute, out var uri) || Uri.TryCreate("https://" + Link, UriKind.Absolute, out uri))
            await Launcher.LaunchUriAsync(uri);
    }

    public async Task<string> SaveAsync(SoftDeckLocation location, SoftDeckPluginItem plugin)
    {
        // The anonymous property names become the JSON keys, matching the Id, Title and Link keys
        // that LoadAsync reads back.
        return new 
        {
            Id = Id,
            Title = Title,
            Link = Link,
            Location = location,
            Plugin = plugin
        }.ToJSONString(true, true);
    }

    public async Task LoadAsync(JObject json, SoftDeckPluginItemHandler handler)
    {
        // A null object leaves every value unchanged, including any earlier payload.
        if (json != null)
        {
            _payload = json;
            var link = json.GetStringValue("Link");
            var title = json.GetStringValue("Title");
            var id = json.GetStringValue("Id");
            Title = title;
            handler.SetupTextCallback?.Invoke(title);
            Link = link;
            Id = id;
        }
    }

    public JObject GetPayload()
    {
        return _payload;
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
