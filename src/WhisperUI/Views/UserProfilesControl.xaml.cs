/*
 * Builds the signed-in user's profile picker: a horizontal list of non-deleted profiles in ID
 * order, followed by an "add profile" tile. When a cached profile set exists it is shown at once,
 * and a background fetch compares a stable hash of each profile's ID, poster and name against the
 * cache. On a mismatch it clears the cache, so the next reload fetches from the finder instead.
 * The static Instance, set in the constructor, lets CurrentUserProfiles read the most recently
 * built list.
 */
using dalnefen.Toolkit;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.VisualBasic;
using Microsoft.Windows.ApplicationModel.DynamicDependency;
using MoviesFinder;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Runtime.InteropServices;
using System.Threading.Tasks;


namespace WhisperUI
{
    public sealed partial class UserProfilesControl : UserControl
    {
        /// <summary>
        /// Returns the live control's list, or a copy of the cache when that list counts as empty.
        /// After any reload the list holds at least the placeholder tile with ID -1, so callers may
        /// receive it.
        /// </summary>
        public static List<ProfileItem> CurrentUserProfiles
        {
            get
            {
                var list = Instance?.UserProfiles;
                if (list.IsEmptyItems())
                {
                    list = ConstantValues.CachedProfileItems?.ToList();
                }
                return list;
            }
        }
        public List<ProfileItem> UserProfiles = new List<ProfileItem>();
        public UserProfilesControl()
        {
            // Set before InitializeComponent, so the most recently constructed control replaces
            // any earlier one.
            Instance = this;
            this.InitializeComponent();
            this.Loaded += UserProfilesControl_Loaded;
        }

        private async void UserProfilesControl_Loaded(object sender, RoutedEventArgs e)
        {
            await ReloadProfilesAsync();
        }

        public async Task ReloadProfilesAsync()
        {
            // Without a user ID nothing is rebuilt and the previous list stays on screen.
            if (AppGlobalSettings.UserID.IsNotEmptyItems())
            {
                UserProfiles.Clear();
                // Removes the list inserted by an earlier reload so repeated loads do not stack
                // controls.
                var removelist = this.profileGrid.Children.OfType<HeaderdHListControl>().FirstOrDefault();
                if (removelist != null)
                {
                    profileGrid.Children.Remove(removelist);
                }
                var listControl = new HeaderdHListControl()
                {
                    ShowSeeAll = false,
                    PageSizeOverride = 30
                };
                List<ProfileItem> pItems = new List<ProfileItem>();
                var finder = GlobalApp.Finder;
                if (ConstantValues.CachedProfileItems.IsNotEmptyItems())
                {
                    foreach (var item in ConstantValues.CachedProfileItems.OrderBy(c => c.ID))
                    {
                        if (!item.Deleted)
                        {
                            pItems.Add(item);
                            UserProfiles.Add(item);
                        }
                    }
                    // Not awaited and never updates the UI. It only nulls the cache, which makes
                    // the next ReloadProfilesAsync take the fetch branch.
                    _ = Task.Run(async () =>
                    {
                        await finder.GetValuesAsync(finder.UserProfileKey);
                        var result = finder.UserProfiles?.Select(c => c.Value.FromJSONObject<ProfileItem>()).Where(c => !c.Deleted && !c.IsEmpty).OrderBy(c => c.ID);
                        if (result.IsNotEmptyItems())
                        {
                            // For two profiles this yields "h1,h2". Any change in an ID, poster,
                            // name, or the number of profiles changes the string.
                            var profileKey = string.Join(",", result.Select(c => (c.ID + c.Poster + c.Name).GetStringStableHashCode().ToString()).ToArray());
                            var currentHashKey = string.Join(",", ConstantValues.CachedProfileItems.OrderBy(c => c.ID).Select(c => (c.ID + c.Poster + c.Name).GetStringStableHashCode().ToString()).ToArray());
                            if (profileKey != currentHashKey)
                            {
                                ConstantValues.CachedProfileItems = null;
                            }
                        }
                    });
                }
                else
                {
                    var userProfilesKVs = await finder.GetValuesAsync(finder.UserProfileKey);
                    // Stored on the finder so the background check and other readers see the
                    // fetched values.
                    finder.UserProfiles = userProfilesKVs;
                    if (finder.UserProfiles.IsNotEmptyItems())
                    {
                        foreach (var item in finder.UserProfiles.Select(c => c.Value.FromJSONObject<ProfileItem>()).OrderBy(c => c.ID))
                        {
                            if (!item.Deleted)
                            {
                                pItems.Add(item);
                                UserProfiles.Add(item);
                            }
                        }
                    }
                }

                foreach (var item in pItems)
                {
                    // Marks only the profile matching the saved ProfileID as the active one.
                    item.IsEnabled = AppGlobalSettings.ProfileID == item.ID;
                }
                // 添加空白块让用户选择添加
                var newer = new ProfileItem
                {
                    ID = -1,
                    Name = "Addprofile".Translate(),
                    Poster = ConstantValues.DefaultCDN + "/dl/img/icons/000.png",
                    IsEmpty = true
                };

                // Added after the sorting loop, so the placeholder is always the last tile.
                pItems.Add(newer);
                listControl.Items.AddRange(pItems);
                UserProfiles.Add(newer);
                // Called after the items are added, then the list is placed first in the grid.
                listControl.InitLoadMore();
                profileGrid.Children.Insert(0, listControl);
            }
        }
        public static UserProfilesControl Instance;
    }
}
