/*
 * Shows a settings group as JSON: the constructor stores it, and the Loaded handler writes its
 * serialized form into the text element.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace ParallaxGalleryControl {
    public sealed partial class MediaIndexConfigControl : UserControl {
        private readonly dalnefen.Toolkit14.SetttingsGroup _item;
        public MediaIndexConfigControl(dalnefen.Toolkit14.SetttingsGroup item) {
            this.InitializeComponent();
            _item = item;

            this.Loaded += MediaIndexConfigControl_Loaded;
        }

        private void MediaIndexConfigControl_Loaded(object sender, RoutedEventArgs e) {
            // Serialized at load time, not at construction, so earlier changes to the group are
            // shown.
            this.text.Text = _item.ToJSONString();
        }
    }
}
