/*
 * Holds the state of the soft deck page: grid dimensions, selection, readiness flags, and
 * callbacks the view assigns for text and XAML root access. The constructor stores the injected
 * services, publishes itself through the static Instance, and builds its commands. The grid-size
 * setters write through to AppGlobalSettings before raising change notification, so those values
 * outlive the view model.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;

namespace WhisperUI;

public class SoftDeckPageViewModel : dalnefen.Toolkit14.ViewModelBase
{
    /// <summary>
    /// Points at the most recently constructed view model, because each constructor call overwrites
    /// it.
    /// </summary>
    public static SoftDeckPageViewModel Instance;

    public SimpleCommand PickLocalFileCommand;

    /// <summary>
    /// The view assigns these delegates so the view model can read and write text and get the
    /// XamlRoot without holding the controls.
    /// </summary>
    public Func<string> GetTextCallback;
    public Action<string> SetTextCallback;
    string myVar;
    public Func<XamlRoot> GetXamlRootCallback;
    private readonly dalnefen.Toolkit14.ICustomEvent customEvent;

    public INavigation Navigation
    {
        get;
    }

    public IWindowAccessor WindowAccessor
    {
        get;
    }

    public IMediaPlayerInstance MediaPlayerInstance { get; }

    string _item;

    bool _isResponding;

    bool _isReady;

    /// <summary>
    /// These fields start from AppGlobalSettings, so a new instance shows the dimensions last saved
    /// through the setters below.
    /// </summary>
    int _ColumnsCount = AppGlobalSettings.ColumnsCount;

    int _RowsCount = AppGlobalSettings.RowsCount;

    int _ButtonSize = AppGlobalSettings.ButtonSize;

    public SoftDeckPageViewModel(INavigation navigation, dalnefen.Toolkit14.ICustomEvent customEvent, IWindowAccessor windowAccessor, IMediaPlayerInstance mediaPlayerInstance)
    {
        Instance = this;

        this.Navigation = navigation;
        this.customEvent = customEvent;
        this.WindowAccessor = windowAccessor;
        this.MediaPlayerInstance = mediaPlayerInstance;

        this.UseLocalDispather = true;

        this.InitCommands();
    }

    public string SuggestFile { get; set; }

    void InitCommands()
    {
        this.PickLocalFileCommand = new SimpleCommand(async _ =>
        {
            using (customEvent.StartOp($"{nameof(SoftDeckPageViewModel)}_{nameof(PickLocalFileCommand)}"))
            {

            }
        });
    }

   

    public string SelectedItem
    {
        get => _item;
        set => this.Set(nameof(SelectedItem), ref _item, value);
    }

    public bool IsResponding
    {
        get => _isResponding;
        set => this.Set(nameof(IsResponding), ref _isResponding, value);
    }

    public bool IsReady
    {
        get => _isReady;
        set => this.Set(nameof(IsReady), ref _isReady, value);
    }

  
    public int ColumnsCount
    {
        get => _ColumnsCount;
        // The assignment inside the argument stores the value in AppGlobalSettings first and
        // passes that same value on to Set, so setting 5 saves 5 globally whatever Set then does
        // with it.
        set => this.Set(nameof(ColumnsCount), ref _ColumnsCount, AppGlobalSettings.ColumnsCount = value);
    }

    public int RowsCount
    {
        get => _RowsCount;
        set => this.Set(nameof(RowsCount), ref _RowsCount, AppGlobalSettings.RowsCount = value);
    }

    public int ButtonSize
    {
        get => _ButtonSize;
        set => this.Set(nameof(ButtonSize), ref _ButtonSize, AppGlobalSettings.ButtonSize = value);
    }

    bool _deleted;

    // Set when a deck button was deleted; the page reloads its grid on this notification.
    public bool Deleted
    {
        get => _deleted;
        set => this.Set(nameof(Deleted), ref _deleted, value);
    }

    public string CurrentPageIndex
    {
        get; set;
    }

    public string Profile { get; set; }

    public async override Task LoadAsync()
    {
        // MakeBusy and StartOp return disposables, so the busy state and the operation scope both
        // end when the using block exits, including on an exception.
        using (base.MakeBusy())
        using (customEvent.StartOp("TTSCreateVoiceControlViewModel_LoadAsync"))
        {

        }
    }
}
