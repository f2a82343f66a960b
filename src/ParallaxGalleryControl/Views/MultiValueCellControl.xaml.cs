/*
 * Shows a combo box for a settings item of type "MultiValue", sets its first selection once the
 * control has loaded, and writes later choices back. Reads and writes go to the edit group's
 * runtime settings when that dictionary exists, and otherwise to the default settings accessor.
 * The constructor hands the combo box and the control itself to the optional passthrough callback
 * before Loaded fires.
 */
using dalnefen.Toolkit14;

using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;

using System.ComponentModel;
using System.Linq;


using static dalnefen.Toolkit14.SetttingsGroup;

namespace ParallaxGalleryControl
{
    public sealed partial class MultiValueCellControl : UserControl, INotifyPropertyChanged, ICellUserControl
    {
        public CellViewModel VM;
        public event PropertyChangedEventHandler? PropertyChanged;

        public dalnefen.Toolkit14.SetttingsGroup.Item CellItem
        {
            get { return VM._item; }
        }

        public MultiValueCellControl(dalnefen.Toolkit14.SetttingsGroup.Item item)
        {
            VM = new();
            VM._item = item;
            this.InitializeComponent();
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("MultiValueCellControl_ComboBox", combo, new SetttingsGroupEventArgs
            {
                UISource = this,
                SelectedItem = item
            });
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs
            {
                UISource = this,
                SelectedItem = item
            });
            this.Loaded += Control_Loaded;
        }
        private void Control_Loaded(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            // Unsubscribing makes the first-selection setup run only once, even if the control is
            // loaded again.
            this.Loaded -= Control_Loaded;

            int index = GetIndex(VM._item);
            if (index != -1)
            {
                combo.SelectedIndex = index;
            }
            // The handler is attached only after the first index is set, so that first selection
            // is not written back as a user change.
            combo.SelectionChanged += ComboBox_SelectionChanged;
        }

        /// <summary>
        /// Returns the position in b.Values whose Key matches the current value, or -1 when nothing
        /// matches or the item is not "MultiValue".
        /// </summary>
        private int GetIndex(SetttingsGroup.Item b)
        {
            if (b.Type == "MultiValue")
            {
                if (Initializer.CurrentOption.DefaultSettingsAccessor is SettingsAccessor a)
                {
                    if (SettingsViewController.EditGroup?.RuntimeSettings == null)
                    {
                        // Without runtime settings, the stored value comes from the accessor and
                        // falls back to the item's default.
                        string value = a.GetValue(b.Key, b.DefaultValue);
                        return b.Values!.Select(c => c.Key).ToList().IndexOf(value);
                    }
                }
                int valueIndex = b.Values!.Select(c => c.Key).ToList().IndexOf(b.DefaultValue);
                if (SettingsViewController.EditGroup?.RuntimeSettings != null)
                {
                    if (SettingsViewController.EditGroup.RuntimeSettings.TryGetValue(b.Key, out var current))
                    {
                        // Both sides are compared as strings, because runtime values may be stored
                        // as objects of other types.
                        int currentIndex = b.Values!.Select(c => c.Key?.ToString()).ToList().IndexOf(current?.ToString());
                        if (currentIndex != -1)
                        {
                            return currentIndex;
                        }
                    }
                    if (valueIndex != -1)
                    {
                        // A missing or unmatched runtime entry is replaced by the default key:
                        // with keys ["a","b"], default "b" and no entry, runtime[key] becomes "b"
                        // and 1 is returned.
                        SettingsViewController.EditGroup.RuntimeSettings[b.Key] = b.Values![valueIndex].Key!.ToString();
                    }
                }
                return valueIndex;
            }
            return -1;
        }

        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (e.AddedItems?.FirstOrDefault() is SetttingsGroup.Item value)
            {
                if (SettingsViewController.EditGroup?.RuntimeSettings != null)
                {
                    SettingsViewController.EditGroup.RuntimeSettings[VM._item.Key] = value.Key!.ToString();
                    // Returning here keeps the accessor unchanged while runtime settings are being
                    // edited.
                    return;
                }
                if (Initializer.CurrentOption.DefaultSettingsAccessor is SettingsAccessor a)
                {
                    a.SetValue(VM._item.Key, value.Key);
                }
            }
        }
    }
}
