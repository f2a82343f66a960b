/*
 * A settings cell whose combo box, on one particular entry, opens an inline panel for picking
 * several values with save and cancel buttons. The constructor wraps the item in a view model,
 * passes the combo box and the control to an optional passthrough callback, and waits for the
 * first Loaded event before handling selections. Saving stores the chosen keys under the cell
 * item's key and raises a change notification.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using ParallaxGalleryControl;
using System.ComponentModel;
using System.Linq;
using static System.SystemExtension;
using System.Windows.Input;
using Windows.UI;

namespace ParallaxGalleryControl;

public sealed partial class MultiValueEXTCellControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, ICellUserControl
{
    public CellViewModel VM;

    public SetttingsGroup.Item CellItem => VM._item;

    public event PropertyChangedEventHandler PropertyChanged;

    public MultiValueEXTCellControl(SetttingsGroup.Item item)
    {

        VM = new CellViewModel { _item = item };
        InitializeComponent();

        Initializer.CurrentOption.UIElementPassthrough?.Invoke("MultiValueCellControl_ComboBox", combo, new SetttingsGroupEventArgs()
        {
            UISource = this,
            SelectedItem = item,
        });

        Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs()
        {
            UISource = this,
            SelectedItem = item,
        });

        Loaded += Control_Loaded;
    }
    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribing makes this run only once, so a reloaded control does not attach the
        // selection handler twice.
        Loaded -= Control_Loaded;

        // The index is set before the handler is attached, so this initial selection does not open
        // the panel.
        combo.SelectedIndex = 0;
        combo.SelectionChanged += ComboBox_SelectionChanged;
    }

    async public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if(e.AddedItems?.FirstOrDefault() is SetttingsGroup.Item item)
        {
            if(item.Key == "IXREVIK_Code_UpdateValues")
            {
                var Control = this;

                selectionRegion.Visibility = Visibility.Visible;

                var selector = new MultiValueEXTSelectorControl(VM._item);
                selectionContent.Content = selector;
                button1.Content = "WhisperUI_Save".Translate();// "保存";
                button1.Command = new XamlCommand<string>(c =>
                {
                    var currentSelectedItems = selector.CurrentSelectedItems?.ToList();
                    // An empty or null selection leaves the stored value untouched, but the
                    // notification and collapse below still happen.
                    if (currentSelectedItems.IsNotEmptyItems())
                    {
                        // Duplicate keys are dropped, so picked keys A, B, A are stored as "A,B".
                        var value = string.Join(',', currentSelectedItems.Select(c => c.Key)
                            .Distinct());

                        Initializer.CurrentOption.DefaultSettingsAccessor?.SetValue(Control.VM._item.Key, value);
                    }

                    Control.VM.RaisePropertyChanged(nameof(Control.VM._item));

                    selectionRegion.Visibility = Visibility.Collapsed;
                });
                button2.Content = "DLUI_Cancel".Translate();
                button2.Command = new XamlCommand<string>(c =>
                {
                    combo.SelectedIndex = 0;
                    selectionRegion.Visibility = Visibility.Collapsed;
                });
            }

            // Any other selected item stays selected and the panel is left as it is.
            return;
        }
        // A selection that is not an item, such as a cleared one, puts the combo box back on its
        // first entry.
        combo.SelectedIndex = 0;
    }
}
