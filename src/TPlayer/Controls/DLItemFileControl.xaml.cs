/*
 * A WinUI user control that shows one IDLItemFile through a view model resolved from the IOC
 * container. When the Item dependency property changes to a non-null value, that value is handed
 * to the view model and loaded. Loading and unloading the control start and stop the view model's
 * listening.
 */
using System;
using System.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using WhisperUI;

namespace TPlayer.Controls;

public sealed partial class DLItemFileControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged
{
    public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(IDLItemFile), typeof(DLItemFileControl), new PropertyMetadata(null));
    private IDLItemFile _item;

    private DLItemFileControlViewModel VM = IOC.Container.GetInstance<DLItemFileControlViewModel>();

    public DLItemFileControl()
    {
        this.InitializeComponent();
        // Runs on every change to ItemProperty. A null value is ignored, so the view model keeps
        // the previous item, and the async load is not awaited by anything that sets the property.
        RegisterPropertyChangedCallback(ItemProperty, async (a, b) =>
        {
            if (Item is not null)
            {
                VM.SelectedItem = Item;
                await VM.LoadAsync();
            }
        });
        Loaded += DLItemControl_Loaded;
        Unloaded += DLItemControl_Unloaded;
    }

    private void DLItemControl_Unloaded(object sender, RoutedEventArgs e)
    {
        VM.StopListen();
    }

    private void DLItemControl_Loaded(object sender, RoutedEventArgs e)
    {
        VM.StartListen();
    }

    public IDLItemFile Item
    {
        get => (IDLItemFile)GetValue(ItemProperty);
        set
        {
            // Only this setter updates _item. Bindings or SetValue calls reach ItemProperty
            // without passing through it.
            _item = value;
            SetValue(ItemProperty, value);
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
