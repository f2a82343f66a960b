/*
 * Displays one download item and exposes it through an Item property that raises PropertyChanged
 * for bindings when the value changes.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml.Controls;
using System;
using System.ComponentModel;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI;

public sealed partial class DownloadItemControl : UserControl, INotifyPropertyChanged
{
    IDownloadAbleItemNova _item;
    public IDownloadAbleItemNova Item
    {
        get { return _item; }
        set { Set("Item", ref _item, value); }
    }

    public DownloadItemControl(IDownloadAbleItemNova downloadAbleItem)
    {
        // Item is set before InitializeComponent, so bindings created during initialization
        // already see the item.
        this.Item = downloadAbleItem;

        this.InitializeComponent();
    }
    /// <summary>
    /// Raises PropertyChanged only when the value differs by the field's Equals or changes from
    /// null. Two nulls raise nothing.
    /// </summary>
    private void Set<T>(string propertyName, ref T field, T value)
    {
        if ((field == null && value != null) || (field != null && !field.Equals(value)))
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged;



}
