using Newtonsoft.Json;

namespace dalnefen.Toolkit14;

/// <summary>
/// A settings page as described by its JSON file: sections (Settings) of entries (Items), each entry with a type,
/// a default value and per-platform extensions; RuntimeSettings carry values filled in at run time.
/// </summary>
public partial class SetttingsGroup : ITranslatable
{
    public string ID { get; set; }
    public string Key { get; set; }
    public string DisplayName { get; set; }
    public string Type { get; set; }
    public string UseGrid { get; set; }
    public List<Setting> Settings { get; set; } = new();
    public Dictionary<string, string> RuntimeSettings { get; set; } = new();
    public Dictionary<string, string> RuntimeFlags { get; set; } = new();
    public PlatformExtension Extension { get; set; } = new();

    /// <summary>Called by a page to reload the group (set by whoever built it).</summary>
    [JsonIgnore]
    public Func<Task> ReloadCallbackAsync { get; set; }

    /// <summary>RuntimeSettings["RuntimeType"].</summary>
    public string GetRuntimeType() => RuntimeSettings?.TryGetValue("RuntimeType");

    public bool IsRuntimeTypeOf(string runtimeType) => string.Equals(GetRuntimeType(), runtimeType, StringComparison.OrdinalIgnoreCase);

    /// <summary>A deep copy (through JSON; RuntimeObj values are not copied).</summary>
    public SetttingsGroup Clone() => this.ToJSONString().FromJSONObject<SetttingsGroup>();

    public SetttingsGroup CloneV2()
    {
        var copy = Clone();
        copy.ReloadCallbackAsync = ReloadCallbackAsync;
        return copy;
    }

    public string ToJSONStringEX() => this.ToJSONString();

    public static async Task<SetttingsGroup> FromFileAsync(string path) => (await File.ReadAllTextAsync(path)).FromJSONObject<SetttingsGroup>();

    /// <summary>A section of the page.</summary>
    public class Setting : ITranslatable
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public string DefaultValue { get; set; }
        public List<Item> Items { get; set; } = new();
        public PlatformExtension Extension { get; set; } = new();
    }

    /// <summary>A translatable text: key and default text.</summary>
    public class Translatable : ITranslatable
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }

        public override string ToString() => this.Translate();
    }

    /// <summary>One settings entry.</summary>
    public partial class Item : ITranslatable
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public Translatable SubtitleText { get; set; }
        public string PlaceHolder { get; set; }
        public string Type { get; set; }
        public string DefaultValue { get; set; }
        public List<Item> Values { get; set; }
        public Dictionary<string, string> RuntimeSettings { get; set; }
        public AdvanceMenu AdvanceMenu { get; set; }
        [JsonIgnore]
        public SetttingsGroup Group { get; set; }
        public PlatformExtension Extension { get; set; } = new();

        [JsonIgnore]
        public object RuntimeObj { get; set; }

        /// <summary>The control shown for this entry (set by the view that builds it).</summary>
        [JsonIgnore]
        public object Caller { get; set; }

        /// <summary>The control that edits this entry's value (set by the view that builds it).</summary>
        [JsonIgnore]
        public object EditingContent { get; set; }

        public Item Clone()
        {
            var copy = (Item)MemberwiseClone();
            copy.Values = Values?.Select(v => v.Clone()).ToList();
            copy.Extension = Extension?.ToJSONString().FromJSONObject<PlatformExtension>();
            return copy;
        }
    }

    /// <summary>Per-platform presentation hints of a group, section or entry.</summary>
    public class PlatformExtension
    {
        public Ios iOS { get; set; } = new();
        public Droid Droid { get; set; } = new();
        public PlatformConfigBase UWP { get; set; } = new();
        public CommonExtension Common { get; set; } = new();
        public string FallbackIconUrl { get; set; }
    }

    public class PlatformConfigBase
    {
        public string Enabled { get; set; }
        public string Icon { get; set; }
        public string IconFallback { get; set; }
        public string TextColor { get; set; }
        public string TextAlign { get; set; }
    }

    public class Ios : PlatformConfigBase
    {
        public string UIColorBackground { get; set; }
        public string TitleView { get; set; }
        public object TitleViewArgs { get; set; }
        public string HeaderType { get; set; }
        public string HeaderReferenceSize { get; set; }
        public string SuggestRatio { get; set; }
        public string UseSearchBar { get; set; }
        /// <summary>Cell selection look: "None" or "Default".</summary>
        public string SelectionStyle { get; set; }
        /// <summary>Height of a UIElement entry.</summary>
        public string UIElementHeight { get; set; }
        public string SearchBarPlaceHolder { get; set; }
        public string SearchBarNativeHandler { get; set; }
        public string SuggestColumnCount { get; set; }
        public string SuggestColumnCountForiPad { get; set; }
        public List<Item> LeftBarSettings { get; set; }
        public List<Item> CenterBarSettings { get; set; }
        public List<Item> RightBarSettings { get; set; }
    }

    public class Droid : PlatformConfigBase
    {
        public string CanBack { get; set; }

        [JsonIgnore]
        public Action GoBackCallback { get; set; }
    }

    public class CommonExtension
    {
        public double? Width { get; set; }
        public double? Ratio { get; set; }
    }
}

/// <summary>What a settings page passes to a native handler: the entry chosen, the page and its busy indicator.</summary>
public class SetttingsGroupEventArgs : EventArgs
{
    public SetttingsGroup Group { get; set; }
    public SetttingsGroup.Item SelectedItem { get; set; }
    public object UISource { get; set; }
    public IIndicator Indicator { get; set; }
    public object Payload { get; set; }
    public Dictionary<string, string> RuntimeSettings { get; set; }
}

public interface IHasSetttingsGroup
{
    SetttingsGroup Group { get; }

    /// <summary>Called with the group once the view has loaded it.</summary>
    Action<SetttingsGroup> GroupCallback { get; set; }

    event EventHandler<SettingsEntrySelectEventArgs> ItemSelected;
}

/// <summary>A menu entry of a settings item: a link or a native handler to run.</summary>
public class AdvanceMenu : ITranslatable
{
    public string Key { get; set; }
    public string DisplayName { get; set; }
    public string Url { get; set; }
    public string NativeHandlerCode { get; set; }
    /// <summary>The page whose menu shows the entry (e.g. "UserPage").</summary>
    public string Group { get; set; }
    public int OrderIndex { get; set; }
    /// <summary>Add the app language to the link's payload.</summary>
    public bool AttachItemInfo { get; set; }
    /// <summary>Add the user and profile ids to the link's payload.</summary>
    public bool AttachUserInfo { get; set; }
    /// <summary>Open the link in the system browser.</summary>
    public bool UseLanucher { get; set; }
    /// <summary>Open the link in the in-app web view.</summary>
    public bool UseWebView { get; set; }
    public bool EnabledReaderMode { get; set; }
}

/// <summary>Prepares a settings group for the running platform.</summary>
public static class ExtensionsSetttingsGroup
{
    /// <summary>Removes the entries a platform config disables (Enabled == "False").</summary>
    static SetttingsGroup RemoveDisabled(SetttingsGroup group, Func<SetttingsGroup.PlatformExtension, SetttingsGroup.PlatformConfigBase> platform)
    {
        if (group?.Settings == null) return group;
        bool Disabled(SetttingsGroup.PlatformExtension e) => string.Equals(e == null ? null : platform(e)?.Enabled, "False", StringComparison.OrdinalIgnoreCase);
        group.Settings.RemoveAll(s => s == null || Disabled(s.Extension));
        foreach (var setting in group.Settings)
        {
            setting.Items?.RemoveAll(i => i == null || Disabled(i.Extension));
        }
        return group;
    }

    public static SetttingsGroup ApplyPlatformUWP(this SetttingsGroup group, string deviceFamily = null, string platform = null, string version = null) => RemoveDisabled(group, e => e.UWP);

    public static SetttingsGroup ApplyPlatformIOS(this SetttingsGroup group, string version = null) => RemoveDisabled(group, e => e.iOS);

    public static SetttingsGroup ApplyPlatformSkiaMacOS(this SetttingsGroup group, string version = null) => RemoveDisabled(group, e => e.iOS);

    public static SetttingsGroup ApplyPlatformDroid(this SetttingsGroup group, string version = null) => RemoveDisabled(group, e => e.Droid);

    /// <summary>The name a configured source shows (its profile name, name, server or address), null when it has none.</summary>
    public static string GetRuntimeConfigDisplayName(this Dictionary<string, string> runtimeSettings)
    {
        if (runtimeSettings == null) return null;
        foreach (var key in new[] { "ProfileName", "DisplayName", "Name", "ServerIP", "URL", "host", "Path" })
        {
            if (runtimeSettings.TryGetValue(key, out var value) && !string.IsNullOrWhiteSpace(value)) return value;
        }
        return null;
    }

    /// <summary>Records the runtime flags, links every entry to its group and (optionally) drops empty sections.</summary>
    public static SetttingsGroup Clean(this SetttingsGroup group, Dictionary<string, string> runtimeFlags = null, bool removeEmptySettings = true)
    {
        if (group == null) return null;
        group.RuntimeFlags ??= new Dictionary<string, string>();
        if (runtimeFlags != null)
        {
            foreach (var flag in runtimeFlags)
            {
                group.RuntimeFlags[flag.Key] = flag.Value;
            }
        }
        group.Settings ??= new List<SetttingsGroup.Setting>();
        foreach (var item in group.Settings.Where(s => s.Items != null).SelectMany(s => s.Items))
        {
            item.Group = group;
        }
        if (removeEmptySettings)
        {
            group.Settings.RemoveAll(s => s.Items == null || s.Items.Count == 0);
        }
        return group;
    }
}
