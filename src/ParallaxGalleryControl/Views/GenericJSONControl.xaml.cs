/*
 * Displays a JSON object. The string constructor parses the text into Item; on the first Loaded
 * event, Initializer.CurrentOption.UIElementGettr is asked for an element built from that object,
 * and any element it returns is added to the placeholder panel. The Update overloads replace Item
 * or Debug and raise PropertyChanged for the property they change.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace ParallaxGalleryControl
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JSONViewAttribute : Attribute
    {
        public string UIHint { get; set; }
    }

    [JSONView( UIHint = "GenericJSONControl")]
    public sealed partial class GenericJSONControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged,JSONViewUpdater
    {
        private JObject _item = null;
        public JObject Item => _item;
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Parses before InitializeComponent, so Item is already set when the XAML is loaded.
        /// </summary>
        public GenericJSONControl(string item)
        {
            this.Update(item);
            Debug = false;
            this.InitializeComponent();

            this.Loaded+= ThisControl_Loaded;
        }


        /// <summary>
        /// Leaves Item null and attaches no Loaded handler, so nothing is added to placeholder.
        /// </summary>
        public GenericJSONControl()
        {
            this.InitializeComponent();
        }

        private void ThisControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes the lookup run only once, even if the control is loaded again.
            Loaded -= ThisControl_Loaded;
            var obj = Initializer.CurrentOption.UIElementGettr?.Invoke(new dalnefen.Toolkit14.SetttingsGroup.Item()
            {
                Key = "GenericJSONControl",
                RuntimeObj = _item,
                Type = "UIElement"
            });
            if (obj != null)
            {
                placeholder.Children.Add(obj);
            }
        }

        public void Update(string jsonStr)
        {
            // A null string clears Item instead of parsing it.
            this._item = (jsonStr == null ? null : jsonStr.FromJSONObject<JObject>());
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Item)));
        }

        public bool Debug { get; private set; }
        public void Update(bool debug)
        {
            Debug = debug;
               PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Debug))); 
        }
    }
}
