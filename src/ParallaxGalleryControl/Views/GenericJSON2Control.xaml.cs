/*
 * Holds a parsed JSON object and, once loaded, asks a configured getter for a UI element built
 * from it, which it adds to the placeholder panel. The Update overloads change the object or the
 * Debug flag and raise PropertyChanged for "Item" or "Debug". Only the string constructor parses
 * input and hooks Loaded.
 */
using System;
using System.Collections.Concurrent;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using Newtonsoft.Json.Linq;

using Windows.Foundation.Collections;

namespace ParallaxGalleryControl
{
    [JSONView(UIHint = "GenericJSON2Control")]
    public sealed partial class GenericJSON2Control : UserControl, System.INotifyPropertyChangedSystem, System.ComponentModel.INotifyPropertyChanged, JSONViewUpdater
    {
        JObject _item;
        public JObject Item { get { return _item; } }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public GenericJSON2Control(string item)
        {
            this.Update(item);
            this.Debug = false;
            this.InitializeComponent();
            this.Loaded += ThisControl_Loaded;
        }

        public GenericJSON2Control()
        {
            this.InitializeComponent();
        }

        void ThisControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooking first means the element is added at most once, even if the control is
            // loaded again.
            this.Loaded -= ThisControl_Loaded;

            // When no getter is configured or it returns null, nothing is added.
            var element = Initializer.CurrentOption.UIElementGettr?.Invoke(new dalnefen.Toolkit14.SetttingsGroup.Item { Key = "GenericJSON2Control", RuntimeObj = this._item, Type = "UIElement" });

            if (element != null)
                (this.placeholder as Panel).Children.Add(element);
        }

        public void Update(string jsonStr)
        {
            // Null text clears the stored object instead of being parsed.
            this._item = jsonStr != null ? jsonStr.FromJSONObject<JObject>() : null;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Item"));
        }

        public bool Debug { get; private set; } = false;

        public void Update(bool debug)
        {
            this.Debug = debug;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Debug"));
        }
    }
}
