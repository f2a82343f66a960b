/*
 * Page for editing one profile, received as the navigation parameter and shown through a
 * ProfileDetailControl in rootContent. SaveCommand writes the profile as JSON to the Finder
 * key-value store and, on success, makes it the current profile in AppGlobalSettings.
 * GoBackCommand plays the fadeoutsb storyboard and navigates back only when it completes. The
 * title and busy properties raise PropertyChanged through the shared Set helper.
 */
using dalnefen.ScorpioPlayer.Core;
using CommunityToolkit.WinUI.Animations;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using MoviesFinder;
using System;
using System.ComponentModel;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using WinRT.Interop;
using static WhisperUI.ConstantValues;
namespace WhisperUI
{
    public sealed partial class ProfileEditPage : Page, INotifyPropertyChanged,NativeNavigable,IDismissable
    {
        /// <summary>
        /// Assigned after SaveCommand in the constructor; SaveCommand reads it only when a save
        /// runs, after construction.
        /// </summary>
        SimpleCommand GoBackCommand;
        /// <summary>
        /// True while the fade-out runs, so further go-back requests are ignored instead of
        /// stacking navigations.
        /// </summary>
        bool goingBack;
        SimpleCommand SaveCommand;
        /// <summary>
        /// Set by RaiseOnNavigatedTo; SaveCommand does nothing while it is null.
        /// </summary>
        ProfileItem _profileItem;
        bool isBusy=false;
        string _currentTitle = null;
        string _pageTitle = null;
        public Action HideSelf
        {
            get;
            set;
        }
        public ProfileEditPage()
        {
            // The async delegate returns void, so errors surface only through the catch below,
            // which logs message and stack trace.
            SaveCommand = new SimpleCommand((Action<object>)(async delegate (object where)
            {
                try
                {
                    // Read once, so ID assignment and saving work on the profile held when the
                    // save started.
                    ProfileItem _profileItem = this._profileItem;
                    if (_profileItem != null)
                    {
                        // ID -1 marks a profile not yet stored, which needs a new ID first.
                        if (_profileItem.ID == -1)
                        {
                            KeyValue[] kv = await GlobalApp.Finder.GetValuesAsync(GlobalApp.Finder.UserProfileKey);
                            if (kv.IsNotEmptyItems() == true)
                            {
                                int[] ids = kv.Select((KeyValue x) => x.Value.FromJSONObject<ProfileItem>()).Select((ProfileItem x) => x.ID).ToArray();
                                // Takes the smallest free ID from 1 upward: with stored IDs 0, 1
                                // and 3 the loop tries 1, then 2, and stops at 2. ID 0 is used
                                // only when nothing is stored.
                                _profileItem.ID = 0;
                                do
                                {
                                    _profileItem.ID++;
                                }
                                while (ids.Contains(_profileItem.ID));
                            }
                            else
                            {
                                _profileItem.ID = 0;
                            }
                            // Key is the profile key, "_" and the ID; only a successful write
                            // switches the current profile and icon. A new profile stays on this
                            // page.
                            if (await GlobalApp.Finder.SetValueAsync(GlobalApp.Finder.UserProfileKey + "_" + _profileItem.ID, _profileItem.ToJSONString()) == true)
                            {
                                AppGlobalSettings.ProfileID = _profileItem.ID;
                                AppGlobalSettings.ProfileIcon = _profileItem.Poster;
                            }
                        }
                        else if (await GlobalApp.Finder.SetValueAsync(GlobalApp.Finder.UserProfileKey + "_" + _profileItem.ID, _profileItem.ToJSONString()) == true)
                        {
                            AppGlobalSettings.ProfileID = _profileItem.ID;
                            AppGlobalSettings.ProfileIcon = _profileItem.Poster;
                            this.GoBackCommand.Execute(null);
                            UserPage.Instance.Frame.GoBack();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.WriteMessage(MessageTarget.All, LogLevel.Error);
                    ex.StackTrace.WriteMessage(MessageTarget.All, LogLevel.Error);
                }
            }));
            GoBackCommand = new SimpleCommand((Action<object>)delegate (object where)
            {
                try
                {
                    if (base.Frame.CanGoBack && !goingBack)
                    {
                        goingBack = true;
                        // Declared before assignment so the handler can detach itself, keeping
                        // repeated runs from piling handlers onto the storyboard.
                        EventHandler<object> onCompleted = null;
                        onCompleted = delegate
                        {
                            this.fadeoutsb.Completed -= onCompleted;
                            // Cleared before navigating, so go-back works again once the page is
                            // shown anew.
                            goingBack = false;
                            base.Frame.GoBack(new EntranceNavigationTransitionInfo());
                        };
                        this.fadeoutsb.Completed += onCompleted;
                        this.fadeoutsb.Begin();
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.WriteMessage(MessageTarget.All, LogLevel.Error);
                    ex.StackTrace.WriteMessage(MessageTarget.All, LogLevel.Error);
                }
            });
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            private set
            {
                Set(nameof(IsBusy), ref isBusy, value);
            }
        }

        public string CurrentTitle
        {
            get
            {
                return _currentTitle;
            }
            private set
            {
                Set(nameof(CurrentTitle), ref _currentTitle, value);
            }
        }

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            private set
            {
                Set(nameof(PageTitle), ref _pageTitle, value);
            }
        }
        /// <summary>
        /// Raises PropertyChanged only on change: null to null or an equal value raises nothing;
        /// null to a value, or a different value, raises one event.
        /// </summary>
        void Set<T>(string propertyName, ref T field, T value)
        {
            if ((field == null && value != null) || (field != null && !field.Equals(value)))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            RaiseOnNavigatedTo(e.Parameter);
        }
        public void RaiseOnNavigatedTo(object e)
        {
            // Any parameter that is not a ProfileItem leaves the page unchanged.
            if (e is ProfileItem _profileItem0)
            {
                _profileItem = _profileItem0;
                rootContent.Children.Add(new ProfileDetailControl(_profileItem0,126, 188, 2));
            }
        }
    }
}
