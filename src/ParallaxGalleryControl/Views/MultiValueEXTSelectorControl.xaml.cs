/*
 * A user control that shows one settings item of type "MultiValueEXT" as a multi-selection list
 * named combo and restores its stored selection. The constructor wraps the item in a
 * CellViewModel, builds the XAML, then hands the list and the control to the optional
 * UIElementPassthrough callback so outside code can adjust them. On first load it waits a second
 * on the UI thread, reads the comma-separated stored value from DefaultSettingsAccessor and
 * selects each list entry whose Key matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using dalnefen.Toolkit14;
using WhisperUI;


namespace ParallaxGalleryControl
{
    public sealed partial class MultiValueEXTSelectorControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, ICellUserControl
    {
        public CellViewModel VM;
        public dalnefen.Toolkit14.SetttingsGroup.Item CellItem => VM._item;
        public MultiValueEXTSelectorControl(dalnefen.Toolkit14.SetttingsGroup.Item item)
        {
            VM = new CellViewModel()
            {
                _item = item
            };
            InitializeComponent();
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("MultiValueCellControl_ListView", combo, new dalnefen.Toolkit14.SetttingsGroupEventArgs() { UISource = this, SelectedItem = item });
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new dalnefen.Toolkit14.SetttingsGroupEventArgs() { UISource = this, SelectedItem = item });

            this.Loaded += Control_Loaded;

        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means the delayed selection runs only on the first load, not
            // each time the control re-enters the tree.
            this.Loaded -= Control_Loaded;
            IOC.RunAtUI(async () =>
            {
                await Task.Delay(1000);
                this.GetIndex(this.VM._item);

            });



        }


        public event PropertyChangedEventHandler? PropertyChanged;
        public List<dalnefen.Toolkit14.SetttingsGroup.Item>? CurrentSelectedItems => this.combo.SelectedItems?.OfType<dalnefen.Toolkit14.SetttingsGroup.Item>().ToList();
        private void GetIndex(dalnefen.Toolkit14.SetttingsGroup.Item b)
        {

            if (b.Type == "MultiValueEXT")
            {
                var settings = Initializer.CurrentOption.DefaultSettingsAccessor;
                if (settings != null)
                {
                    var value = settings.GetValue(b.Key, b.DefaultValue);
                    // Earlier selections are cleared so the list reflects only the stored keys.
                    this.combo.SelectedItems.Clear();
                    // A stored value "a,b" becomes "a" and "b", each looked up by Key in
                    // ItemsSource, which has to be a List of items for the lookup to find
                    // anything.
                    string[] strings = value.Split(',');
                    foreach (var item in strings)
                    {
                        var currentItem = (this.combo.ItemsSource as List<dalnefen.Toolkit14.SetttingsGroup.Item>)?.FirstOrDefault(c => c.Key == item);

                        this.combo.SelectedItems.Add(currentItem);


                    }
                }


            }


        }
    }
} 
