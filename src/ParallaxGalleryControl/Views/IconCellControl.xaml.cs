/*
 * Wraps one settings item in a view model, builds the XAML, then offers the cell through an
 * optional callback tagged "UserControlCell".
 */
using System.ComponentModel;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;

namespace ParallaxGalleryControl
{
    public sealed partial class IconCellControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, ICellUserControl
    {
        /// <summary>
        /// Reads through VM, so replacing VM or its _item changes the item reported here.
        /// </summary>
        public SetttingsGroup.Item CellItem => VM._item;
        public CellViewModel VM;
        public IconCellControl(SetttingsGroup.Item item)
        {
            VM = new CellViewModel();
            VM._item = item;
            this.InitializeComponent();
            // When no callback is configured, the ?. operator skips the call.
            Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new SetttingsGroupEventArgs()
            {
                UISource = this,
                SelectedItem = item,
            });
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void IconCellControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
