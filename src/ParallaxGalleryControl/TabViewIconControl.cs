/*
 * Shows a tab icon that switches between a normal and a selected image, with a display name and
 * width fixed at construction. Callers report selection through UpdateSelectionStatus, which
 * stores the flag that CurrentImage reads and raises PropertyChanged so bound views refresh the
 * image.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParallaxGalleryControl;

public sealed partial class TabViewIconControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, ISelectable
{
    public TabViewIconControl(string displayName, string imageUri, string selectedUri = null, double iconWidth = 22)
    {
        this.DisplayName = displayName;
        this.ImageUri = imageUri;
        this.IconWidth = iconWidth;
        this.SelectedUri = selectedUri.IfEmptyUse(imageUri);
        InitializeComponent();
    }

    public double IconWidth { get; }
    public string DisplayName { get; }
    public string ImageUri { get; }
    public string SelectedUri { get; }

    public string CurrentImage => _selected ? SelectedUri : ImageUri;

    public event PropertyChangedEventHandler PropertyChanged;

    bool _selected;

    public void UpdateSelectionStatus(bool selected)
    {
        this._selected = selected;

        // Skipped when both URIs match, because CurrentImage would return the same string either
        // way.
        if (ImageUri != SelectedUri)

            PropertyChanged?.Invoke(
                this,
                new PropertyChangedEventArgs(nameof(CurrentImage)));
    }
}
