/*
 * Code-behind for a control that shows one profile item, lets the user rename it, mark it deleted
 * and save it, or open an avatar page from its poster. Item and the flags raise PropertyChanged
 * through one Set helper so bindings refresh. The constructor builds the delete command, sizes the
 * control, then hooks the title box so edits flow into Item.Name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI
{
    public sealed partial class ProfileDetailControl: UserControl, INotifyPropertyChanged
    {
        public static Double Sec = 1;
        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            private set => this.Set<bool>("IsBusy", ref isBusy, value);
        }
      

        private void Set<T>(string propertyName, ref T field, T value)
        {
            // Raises PropertyChanged only on a real change: null to a value, or a non-null field
            // whose Equals rejects the new value; null to null does nothing.
            if ((field == null && value != null) || (field != null && (!field.Equals(value)))) 
            
            {
                field = value;
                this.PropertyChanged?.Invoke((object)this, new PropertyChangedEventArgs(propertyName));

            }
        }

        MoviesFinder.ProfileItem headerText;
        public MoviesFinder.ProfileItem Item
        {
            get => headerText;
            set => this.Set<MoviesFinder.ProfileItem>("Item", ref headerText, value);
        }
        bool canDelete;
        public bool CanDelete
        {
            get => canDelete;
            private set => this.Set<bool>("CanDelete", ref canDelete, value);
        }
        SimpleCommand DeleteCommand;
        public double CHeight { get; set; }
        public double CWidtch { get; set; }
        public ProfileDetailControl( MoviesFinder.ProfileItem item, double cwidth = 126, double cheight = 188,double maxItem=2)
        {

            // Marks the item deleted and saves its JSON under "<UserProfileKey>_<ID>"; only after
            // a successful save, and only if it was the active profile, does the active profile
            // switch to the first entry of UserPage's list.
            DeleteCommand = new SimpleCommand(async (a) =>
            {
                var item = this.Item;
                if (item != null)
                {
                    item.Deleted = true;


                    if (await GlobalApp.Finder.SetValueAsync($"{GlobalApp.Finder.UserProfileKey}_{item.ID}", item.ToJSONString()))
                    {
                        if (AppGlobalSettings.ProfileID == item.ID)
                        {
                            var up = UserPage.Instance?.UserProfiles?.FirstOrDefault();
                            if(up is not null)
                            {
                                AppGlobalSettings.ProfileID = up?.ID ?? 0;
                                AppGlobalSettings.ProfileIcon = up.Poster;
                            }
                            
                        }
                        
                    }

                }

            });
            
            // The default width keeps the given size; any other width only gives the aspect ratio.
            // With 200×300, a window of 1000 and maxItem 2, the width is 450 and the height 675.
            if(cwidth != 126)
            {
                var ratio = cwidth / cheight;
                this.CWidtch = XamarinExtension.GetWindowWidth()*0.9/ maxItem;
                this.CHeight = this.CWidtch/ ratio;
            }
            else
            {
                this.CWidtch = cwidth;
                this.CHeight = cheight;
            }
            
            // Set on the field, not Item, so no change event fires before InitializeComponent.
            headerText = item;
            this.InitializeComponent();
            this.titleName.TextChanged += TitleName_TextChanged;


        }

        private void TitleName_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.Item.Name = this.titleName.Text;

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            // The current Item is passed as the navigation parameter.
            UserPage.Instance.Frame.Navigate(typeof(ExploreAvatarPage),this.Item);
        }
    }
}
