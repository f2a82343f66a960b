/*
 * Hosts an externally supplied view for a JSON media session. The string constructor parses the
 * JSON into Item; on the first Loaded it passes that object to the configured UIElementGettr
 * callback and adds the returned element to the placeholder panel. The Update methods replace Item
 * or Debug and raise PropertyChanged.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace ParallaxGalleryControl {
    [JSONViewAttribute(UIHint = "MediaSessionControl")]
    public sealed partial class MediaSessionControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, JSONViewUpdater {
        public event PropertyChangedEventHandler PropertyChanged;
        private JObject _item;
        public JObject Item {
            get => _item;
        }
        public static bool UseBlocksStatic = false;
        /// <summary>
        /// Copies the static value at construction, so later changes to UseBlocksStatic affect only
        /// new controls.
        /// </summary>
        public bool UseBlocks = UseBlocksStatic;
        public MediaSessionControl(string item) {
            Update(item);
            this.Debug = false;
            this.InitializeComponent();
            this.Loaded += MediaIndexConfigControl_Loaded;
        }

        /// <summary>
        /// This constructor does not hook Loaded, so nothing is ever added to the placeholder.
        /// </summary>
        public MediaSessionControl() {
            this.InitializeComponent();
        }

        private void MediaIndexConfigControl_Loaded(object sender, RoutedEventArgs e) {
            // Unsubscribing makes the lookup run once, even if the control is loaded again.
            this.Loaded -= MediaIndexConfigControl_Loaded;
            UIElement el = Initializer.CurrentOption.UIElementGettr?.Invoke(new dalnefen.Toolkit14.SetttingsGroup.Item() { Key = nameof(MediaSessionControl), RuntimeObj = _item, Type = "UIElement" });
            // With a debugger attached, a missing element becomes placeholder text so the empty
            // slot stays visible.
            if (Debugger.IsAttached && el ==  null) el = new TextBlock() { Text = "Place Holder" };
            if (el is not null) placeholder.Children.Add(el);
        }

        public void Update(string jsonStr) {
            // A null string sets Item to null rather than throwing.
            _item = jsonStr?.FromJSONObject<JObject>();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Item)));
        }
        public bool Debug { get; private set; }
        public void Update(bool debug) {
            Debug = debug;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Debug)));
        }

    }
}
