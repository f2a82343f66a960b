/*
 * Shows one profile item in an image-and-title control and raises PropertyChanged when IsBusy or
 * Item takes a new value. The constructor applies margin, optional fixed size and title hiding to
 * the named XAML elements.
 */
using System.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
    public sealed partial class NewProfileControl : UserControl, INotifyPropertyChanged
    {
        private bool isBusy;
        private MoviesFinder.ProfileItem headerText;

        public static double Sec = 1d;

        public bool IsBusy
        {
            get { return isBusy; }
            private set { Set("IsBusy", ref isBusy, value); }
        }

        private void Set<T>(string propertyName, ref T field, T value)
        {
            // Notifies only on a real change: null to non-null, or a non-null field whose Equals
            // rejects the new value; null to null stays silent.
            if ((field == null && value != null) || (field != null && !field.Equals(value)))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public MoviesFinder.ProfileItem Item
        {
            get { return headerText; }
            set { Set("Item", ref headerText, value); }
        }

        public bool SuppressClick { get; set; }

        public int ImageMargin { get; set; }

        public NewProfileControl(MoviesFinder.ProfileItem item, double margin, bool hideTitle = false, bool forceSize = false, double cwidth = 0d, double cheight = 0d)
        {
            // Writes the backing field directly, so the initial item raises no PropertyChanged.
            headerText = item;
            InitializeComponent();
            SourceImage.Margin = new Thickness(margin);
            // cwidth and cheight apply only when forceSize is true.
            if (forceSize)
            {
                SourceImage.Width = cwidth;
                SourceImage.Height = cheight;
            }
            if (hideTitle)
            {
                title.Visibility = Visibility.Collapsed;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
