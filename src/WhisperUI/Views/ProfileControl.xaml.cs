/*
 * Displays one profile tile. Tapping an empty tile navigates to ExploreAvatarPage. Tapping a
 * filled tile with a poster stores its ID and poster in AppGlobalSettings and raises
 * ConstantValues.UserProfileChanged. Every instance subscribes to that event in its constructor,
 * so each tile then sets IsEnabled by comparing its ID with the stored one.
 */
using CommunityToolkit;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;
using System;
using System.ComponentModel;

namespace WhisperUI;

public sealed partial class ProfileControl : UserControl, INotifyPropertyChanged
{
    bool isBusy;
    ProfileItem headerText;
    public bool IsBusy { get => isBusy; private set => Set(nameof(IsBusy), ref isBusy, value); }
    void Set<T>(string propertyName, ref T field, T value)
    {
        // Listeners are notified only on a real change, so setting null over null or an equal
        // value does nothing.
        if ((field == null && value != null) || (field != null && !field.Equals(value))) // Equals deals with both reference and value comparison
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    public ProfileItem Item { get => headerText; set => Set(nameof(Item), ref headerText, value); }

    public double CHeight { get;  set; }
    public double CWidtch { get;  set; }
    public bool SuppressClick { get; set; }
    public ProfileControl(ProfileItem item, double cwidth = 90, double cheight = 90, double maxItem = 2)
    {
        CWidtch = cwidth;
        CHeight = cheight;
       // Writes the backing field directly, so no PropertyChanged is raised during construction.
       headerText = item;
        InitializeComponent();
        ConstantValues.UserProfileChanged += ConstantValues_UserProfileChanged;


    }

    private void ConstantValues_UserProfileChanged(object sender, EventArgs e)
    {
        if(!Item.IsEmpty)
        {
            Item.IsEnabled = Item.ID == AppGlobalSettings.ProfileID;
            Item.Raise();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public static double Sec = 1;

    private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
    {
        // When set, taps are ignored entirely, including the log message.
        if (SuppressClick)
            return;

        $"Profile Tapped - {Item?.ID}".WriteMessage();
        if (Item.IsEmpty)
            UserPage.Instance.Frame.Navigate(typeof(ExploreAvatarPage));
        else if (Item != null && Item.ID > -1 && Item.Poster.IsNotEmptyItems())
        {
            // The settings must be written before the event is raised, because each handler
            // compares against AppGlobalSettings.ProfileID.
            AppGlobalSettings.ProfileID = Item.ID;
            AppGlobalSettings.ProfileIcon = Item.Poster;
            Item.IsEnabled = true;
            Item.Raise();
            ConstantValues.RaiseUserProfileChanged();
        }
    }
}
