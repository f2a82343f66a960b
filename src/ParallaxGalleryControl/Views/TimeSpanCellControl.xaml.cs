/*
 * Shows a settings item's default value as a time span. The constructor stores the item in the
 * view model, builds the XAML tree and passes itself to an optional passthrough callback. On first
 * load, it parses the stored default value and writes the result into displayValue.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using DORTAREL.Toolkit.Std;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using Windows.Foundation;
using WinRT;

namespace ParallaxGalleryControl
{
    public sealed partial class TimeSpanCellControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged, ICellUserControl
    {

        public dalnefen.Toolkit14.SetttingsGroup.Item CellItem
        {
            get
            {



                return VM._item;


            }
        }


        public CellViewModel VM;

        public TimeSpanCellControl(dalnefen.Toolkit14.SetttingsGroup.Item item)
        {

            VM = new();
            // Storing the item first lets CellItem return it during the passthrough call and later
            // on load.
            this.VM._item = item;


            this.InitializeComponent();



            Initializer.CurrentOption.UIElementPassthrough?.Invoke("UserControlCell", this, new dalnefen.Toolkit14.SetttingsGroupEventArgs()
            {

                UISource = this,
                SelectedItem = item

            });


            Loaded += Control_Loaded;
        }






        public event PropertyChangedEventHandler PropertyChanged;
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {


            // Unsubscribing makes the parse run only once, even if the control is loaded again.
            Loaded -= Control_Loaded;




            string timeSpan = VM._item.DefaultValue;



            // The text stays unchanged when the value is null, fails IsNotEmptyItems or does not
            // parse.
            if (timeSpan is not null &&
                timeSpan.IsNotEmptyItems() &&
                TimeSpan.TryParse(timeSpan , out var timespan))
            {


                // For example, "1:30:00" parses and displays as "01:30:00".
                displayValue.Text = timespan.ToString();


            }

        }



    }


}
