/*
 * Builds a settings cell for one item and sets its icon colour through a named converter once
 * loaded. The constructor stores the item in a view model and, when asked and the item has a
 * group, moves the XAML root into a transparent stretched button that opens that group. It then
 * hands the finished control to an optional passthrough callback.
 */
using dalnefen.Toolkit14;
using static dalnefen.Toolkit14.SetttingsGroup;


using System;
using System.ComponentModel;
using System.Text;

using Windows.UI;

using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;

namespace ParallaxGalleryControl
{
    public sealed partial class IconFontCellControl : UserControl, ICellUserControl, INotifyPropertyChanged
    {
        public CellViewModel VM;
        public Item CellItem => VM._item;
        public IconFontCellControl(Item item, bool useButton = false)
        {
            VM = new CellViewModel { _item = item };
            this.InitializeComponent();

            // Without a group there is nothing to open, so the content stays the XAML root.
            if (useButton && item.Group is not null)
            {
                var temp = this.root;
                // The root must be detached first, because an element can only have one parent.
                this.Content = null;

                var button = new Button()
                {
                    // 确保按钮与 UserControl 大小一致
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    Background = new SolidColorBrush(Colors.Transparent),
                    BorderThickness = new Thickness(0),
                    Content = temp,
                };

                button.Click += (a, b) =>
                {
                    // The controller is looked up at click time, not at construction. If none is
                    // found, the click does nothing.
                    var controller = UIHelper.FindParent<SettingsUINavigationController>(this);
                    controller?.NavToGroup(item.Group);
                };
                // 将按钮设置为 UserControl 的内容
                this.Content = button;
            }

            // This runs after the button swap, so the callback sees the final content.
            Initializer.CurrentOption.UIElementPassthrough?.Invoke(
                "UserControlCell",
                this,
                new SetttingsGroupEventArgs
                {
                    UISource = this,
                    SelectedItem = item
                }
                );

            Loaded += IconFontCellControl_Loaded;
        }

        private void IconFontCellControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the converter returns anything other than a Brush, the icon keeps its XAML
            // foreground.
            if (FuncConverter.Converters["ForegroundConverter"].Convert(VM._item, null, null, null) is Brush foreground)
            {
                this.fontIcon.Foreground = foreground;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
