using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace dalnefen.Toolkit14;

/// <summary>Which platform the shared code runs on.</summary>
public interface IPlatformDetector
{
    bool IsDROIDTV { get; }
    bool IsIOS { get; }
    bool IsDROID { get; }
}

/// <summary>Device level settings used by the playback pages.</summary>
public interface IDeviceSettings
{
    bool CastToDevice { get; }
    string CurrentDevice { get; }
    bool PreferLevel30Playback { get; }
    bool UseProxy { get; }
    int TrailerPlayedReview { get; }
    int TrailerPlayed { get; set; }
    void RequestReview();
    void TryVibration();
}

/// <summary>Gives access to the named native handlers a settings item can invoke.</summary>
public interface INativeHandlersAccessor
{
    Dictionary<string, Func<SetttingsGroupEventArgs, Task<NativeHandlerInvokeResult>>> NativeHandlers { get; }
}

/// <summary>Result of a native handler invoked from a settings item: a message, and what the settings UI should do next.</summary>
public class NativeHandlerInvokeResult
{
    public bool Success { get; set; } = true;
    public bool OK { get; set; }
    public string Message { get; set; }
    /// <summary>A settings page to push.</summary>
    public SetttingsGroup NewPage { get; set; }
    /// <summary>Entries to show (e.g. search suggestions).</summary>
    public List<SetttingsGroup.Setting> Settings { get; set; }
    /// <summary>An item to run after the handler (e.g. another native handler).</summary>
    public SetttingsGroup.Item Item { get; set; }
    public bool GoBack { get; set; }
    public bool DismissViewController { get; set; }
    public bool RedrawRequired { get; set; }
    public object Result { get; set; }
    /// <summary>Events the handler raises later (a <see cref="NativeHandlerEventHub"/>), e.g. to ask for a reload.</summary>
    public object Events { get; set; }
}

/// <summary>Lets a native handler that keeps running (e.g. waiting for a sign-in) ask its page to close or reload.</summary>
public class NativeHandlerEventHub
{
    public event EventHandler<NativeHandlerInvokeResult> CloseNeed;
    public event EventHandler<NativeHandlerInvokeResult> ReloadNeed;

    public void RaiseCloseNeed(NativeHandlerInvokeResult result) => CloseNeed?.Invoke(this, result);

    public void RaiseReloadNeed(NativeHandlerInvokeResult result) => ReloadNeed?.Invoke(this, result);
}

public interface IFeatureFlagProvider
{
    string GetFeatureFlag(string flagName);
    bool HasFeatureFlag(string flagName);
}

public interface ILocalTranslator
{
    string Translate(string textToTranslate);
    string Translate(ITranslatable textToTranslate);
}

public interface IIOCProvider
{
    IIoCContainer Container { get; }
}

/// <summary>Holds the UI thread dispatcher once the main window exists.</summary>
public interface IDispatcherAccessor
{
    Microsoft.UI.Dispatching.DispatcherQueue Dispatcher { get; set; }
}

public interface IMessageBox
{
    void Show(string message);
}

/// <summary>Platform functions that the shared code can't do itself.</summary>
public interface IUnkownFunctions
{
    void AppInstanceRestart();
    void StopAudioSessionForCurrentDevice();
    void CopyFromFloats(float[] buffer);
    /// <summary>The buffer filled by CopyFromFloats, as the renderer takes it.</summary>
    object HeightBufferOjbect { get; }
}

/// <summary>A global "busy" flag that pages can show as a loading indicator.</summary>
public interface IGlobalLoading
{
    bool IsBusy { get; set; }
    event EventHandler IsBusyChanged;
}

/// <summary>Default in-memory <see cref="IGlobalLoading"/>.</summary>
public class InMemoryGlobalLoading : IGlobalLoading
{
    private bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
                return;
            _isBusy = value;
            IsBusyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    public event EventHandler IsBusyChanged;
}

public interface IDialogAlert
{
    void StartDialog(string title, string message, string yes, string no, Action yesCallback, Action noCallback);
}

public interface IDialogAlertFactory
{
    IDialogAlert Create(string type);
    void Register(string type, IDialogAlert alert);
}

/// <summary>Device description used for telemetry and API calls.</summary>
public interface IDeviceInfoProvider
{
    string PackageName { get; }
    string Model { get; }
    string Manufacturer { get; }
    string Name { get; }
    string VersionString { get; }
    string Platform { get; }
    string Idiom { get; }
    string DeviceType { get; }
    Dictionary<string, string> RuntimeFlags { get; }
    Version Version { get; }
    string Language { get; }
    bool Sideload { get; }
    DeviceFamily DeviceFamily { get; }
}

public enum DeviceFamily
{
    Unknown,
    Windows,
    Desktop,
    Mobile,
    Console,
    Xbox,
    IOS,
    Android,
    AndroidTV,
    MacOS,
}

/// <summary>Settings of the SMS / media-server apps (ports, paths, frp client).</summary>
public interface ISMSAppSettings
{
    string RuntimeConfigID { get; set; }
    string SendLog { get; set; }
    string AutoStart { get; set; }
    string FRPCServerIP { get; set; }
    string FRPCServerPort { get; set; }
    string FRPCLocalIP { get; set; }
    string FRPCLocalPort { get; set; }
    string FRPCRemotePort { get; set; }
    string UserIDTracker { get; set; }
    string DeviceCode { get; set; }
    string UserID { get; set; }
    string ProfileID { get; set; }
    string TCPIPBasePath { get; set; }
    string TCPIPPort { get; set; }
    string TCPIPIP { get; set; }
    string HTTPBasePath { get; set; }
    string HTTPPort { get; set; }
    string HTTPIP { get; set; }
    Dictionary<string, string> HTTPPaths { get; }
}

public interface IHostNavigator
{
    Microsoft.UI.Xaml.Controls.Frame AppFrame { get; set; }
    void GoBack();
    void NavigateTo(Type page);
}

public interface ISysTray
{
    Action ShowWindow { get; set; }
    Action HideWindow { get; set; }
    void IntoIcon();
}

/// <summary>Hub for log/status lines written by background servers.</summary>
public interface IMessageHub
{
    event EventHandler<WhisperUI.MessageEventArgs> MessageReceived;
    void WriteLine(string source, string message);
}

/// <summary>Bridge between the app and the editor hosted in WebView2.</summary>
public interface IWebView2Hub
{
    Newtonsoft.Json.Linq.JObject[] Languages { get; set; }
    event EventHandler<Newtonsoft.Json.Linq.JObject> CurrentLangugeChanged;
    void RaiseLanguageChanged(Newtonsoft.Json.Linq.JObject language);
    Action<string> PostMessageCallback { get; set; }
    void SetLanguage(Newtonsoft.Json.Linq.JObject language);
}

/// <summary>Stores settings groups (runtime configs) of the current user.</summary>
public interface ISettingsGroupStore
{
    SetttingsGroup[] GetGroups();
    Task<SetttingsGroup[]> GetGroupsAsync();
    Task<SetttingsGroup> GetGroupAsync(string id);
    Task<bool> SaveGroupsAsync(SetttingsGroup group);
    Task<bool> SaveGroupsAsync(SetttingsGroup group, string str);
    Task<bool> DeleteGroupAsync(string group);
    Task ClearAsync();
}

public interface IUserManagement
{
    List<MoviesFinder.ProfileItem> UserProfiles { get; set; }
    Task<string> SignInAsync();
    Task<bool> SignOutAsync();
}

/// <summary>Connection to other devices of the same user (remote control / casting).</summary>
public interface IDeviceTunnel
{
    Task StartAsync();
    Task StopAsync();
    Task SendAsync(string targetDeviceCode, string obj);
    Task SendHttpAsync(string targetDeviceCode, string obj);
    void ReportScrollerPosition(double position);
}

/// <summary>Page marker: a page that can reload its data when its menu is selected again.</summary>
public interface IReloadData
{
    void UpdateGroupData(SetttingsGroup group);
    Task ReloadDataAsync();
    Task EditModeAsync();
}

/// <summary>Marker: a page shown modally that the host may dismiss (kept on the dismissables stack).</summary>
public interface IDismissable
{
}
