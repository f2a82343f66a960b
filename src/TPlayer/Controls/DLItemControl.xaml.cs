/*
 * Shows one download item: assigning Item passes it to a view model from the IOC container and
 * starts an async load, while Loaded and Unloaded start and stop that view model's listening.
 */
using ParallaxGalleryControl;
using System.CodeDom;
using System.ComponentModel;
using WhisperUI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace TPlayer.Controls;

public sealed partial class DLItemControl : UserControl, System.INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(nameof(Item), typeof(IDLItem), typeof(DLItemControl), new PropertyMetadata(null));
    private IDLItem? _item;
    private DLItemControlViewModel VM = IOC.Container.GetInstance<DLItemControlViewModel>()!;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeMaid", "CD1200:Document class.", Justification = "<暂挂>")]
    public DLItemControl()
    {
        InitializeComponent();

        // Fires on every change of ItemProperty, including bindings that skip the Item setter; a
        // null Item keeps the previous selection.
        this.RegisterPropertyChangedCallback(ItemProperty, async (a, b) =>
        {
            if (Item is not null)
            {
                // SelectedItem is set first so LoadAsync loads the new item.
                VM.SelectedItem = Item;
                await VM.LoadAsync();
            }
        });

        this.Loaded += DLItemControl_Loaded;
        this.Unloaded += DLItemControl_Unloaded;
    }

    private void DLItemControl_Unloaded(object sender, RoutedEventArgs e)
    {
        VM.StopListen();
    }

    /// <summary>
    /// Listening runs only while the control is in the visual tree.
    /// </summary>
    private void DLItemControl_Loaded(object sender, RoutedEventArgs e)
    {
        VM.StartListen();
    }

    public IDLItem? Item { get => (IDLItem?)GetValue(ItemProperty); set => SetValue(ItemProperty, _item = value); }

    public event PropertyChangedEventHandler? PropertyChanged;
}
