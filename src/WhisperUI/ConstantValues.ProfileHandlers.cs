/*
 * Handlers that settings pages call for user profiles: clearing the settings store, signing out,
 * building the create and edit pages, picking an avatar and saving. Each receives the settings
 * event args and returns null to stay on the page, or a result carrying a new SetttingsGroup page.
 * The edit page stores the edited ProfileItem as the RuntimeObj of a nested "ChangeProfileImage"
 * value, and both the avatar picker and the save handler find that same object through it. Saving
 * and signing out both reset CachedProfileItems so that profile lists are rebuilt.
 */
using dalnefen.Toolkit;
using dalnefen.Toolkit14;
using ComputeSharp;
using MoviesFinder;
using Newtonsoft.Json;
using System.Drawing;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Windows.Storage;
using Windows.Storage.Streams;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using WhisperUI;
using SixLabors.ImageSharp;
using Windows.Storage.Pickers;
using Windows.UI.Popups;
using WinRT.Interop;
using Microsoft.Win32;
using Microsoft.UI.Dispatching;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.ML.OnnxRuntime;
using NAudio.Utils;
using Color = Windows.UI.Color;
using Convert = System.Convert;
using SixLabors.ImageSharp.PixelFormats;
using Microsoft.Win32.SafeHandles;
using System.Data.SqlTypes;
using SixLabors.ImageSharp.Advanced;
using static System.Net.WebRequestMethods;
using Task = System.Threading.Tasks.Task;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Linq;
using CliWrap;
using System.Drawing;
using System.ComponentModel;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using WinRT;
using Windows.Media.Capture;
using Windows.System.Display;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Windows.Storage;
using System.Runtime.InteropServices.WindowsRuntime;
using NAudio.Utils;
#pragma warning disable CS0414, CS0219
#pragma warning disable CA1416
#pragma warning disable CA1050
#nullable disable
namespace WhisperUI;
public static partial class ConstantValues
{
	/// <summary>
	/// The store is cleared only from the confirm command's callback; the cancel command has no
	/// action. After clearing, RaiseFavChanged lets listeners refresh their data.
	/// </summary>
	internal static async Task<NativeHandlerInvokeResult> ClearSettingsStoreAsync(SetttingsGroupEventArgs c)
	{
		try
		{
			c.Indicator?.Start();
			ISettingsGroupStore instance = IOC.Container.GetInstance<ISettingsGroupStore>();
			MessageDialog messageDialog = new MessageDialog(Extension.Translate("Code_ClearDescription") ?? "", Extension.Translate("Code_ClearTitle"));
			UICommand item = new UICommand(Extension.Translate("Code_SignOutCancel"));
			messageDialog.Commands.Add(item);
			UICommand item2 = new UICommand(Extension.Translate("Code_SignOutYes"), async delegate
			{
				await instance.ClearAsync();
				ConstantValues.Alert(Extension.Translate("SCORPIOX_Code_ClearCompleted"));
				ConstantValues.RaiseFavChanged();
			});
			messageDialog.Commands.Add(item2);
			await messageDialog.ShowAsync();
		}
		catch (Exception exception)
		{
			ConstantValues.Alert(exception.Message);
		}
		finally
		{
			c.Indicator?.Stop();
		}
		return null;
	}

	/// <summary>
	/// Starts the indicator and stops it again at once, then returns null so the current page
	/// stays.
	/// </summary>
	internal static async Task<NativeHandlerInvokeResult> RunIndicatorAsync(SetttingsGroupEventArgs c)
	{
		try
		{
			c.Indicator?.Start();
		}
		catch (Exception exception)
		{
			ConstantValues.Alert(exception.Message);
		}
		finally
		{
			c.Indicator?.Stop();
		}
		return null;
	}

	/// <summary>
	/// Only the confirm command resets the session: it empties UserID and ProfileIcon, sets
	/// ProfileID to 0, drops the cached profiles and raises the logged-in/out event.
	/// </summary>
	internal static async Task<NativeHandlerInvokeResult> SignOutAsync(SetttingsGroupEventArgs c)
	{
		MessageDialog messageDialog = new MessageDialog(Extension.Translate("Code_SignOutDescription"), Extension.Translate("Code_CodeSignOutTitle"));
		GlobalApp.InitializeCore(messageDialog);
		UICommand item = new UICommand(Extension.Translate("Code_SignOutCancel"));
		messageDialog.Commands.Add(item);
		UICommand item2 = new UICommand(Extension.Translate("Code_SignOutYes"), delegate
		{
			AppGlobalSettings.UserID = "";
			AppGlobalSettings.ProfileID = 0;
			AppGlobalSettings.ProfileIcon = "";
			ConstantValues.CachedProfileItems = null;
			ConstantValues.RaiseUserLoggedInLoggedOut();
		});
		messageDialog.Commands.Add(item2);
		await messageDialog.ShowAsync();
		return null;
	}

	internal static async Task<NativeHandlerInvokeResult> OpenProfileEditorAsync(SetttingsGroupEventArgs c)
	{
		IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.Profile_ModifyProfileClicked, new Dictionary<string, string>());
		// Returns null unless the selected item is a deferred view wrapping a NewProfileControl
		// that has a non-null Item.
		if (!(c.SelectedItem?.RuntimeObj is DeferedUIView deferedUIView))
		{
			return null;
		}
		NewProfileControl newProfileControl = deferedUIView.UIElement as NewProfileControl;
		if (newProfileControl == null)
		{
			return null;
		}
		ProfileItem item = newProfileControl.Item;
		if (item == null)
		{
			return null;
		}
		int iD = item.ID;
		// An ID of -1 marks a profile that has never been stored; SaveProfileAsync assigns a real
		// ID to such items. These items get the "add new profile" page instead of the modify page.
		if (iD == -1)
		{
			SetttingsGroup group = ConstantValues.GetGroup("userprofileedit.json", true);
			group.Extension.iOS.SuggestColumnCount = "3";
			group.Extension.iOS.SuggestColumnCountForiPad = "5";
			// The delete entry is disabled on this page, since there is no stored profile to
			// delete.
			SetttingsGroup.Item item2 = group.Settings?.SelectMany((SetttingsGroup.Setting x) => x.Items).FirstOrDefault((SetttingsGroup.Item x) => x.Key == "DeleteNewProfile");
			if (item2 != null)
			{
				((SetttingsGroup.PlatformConfigBase)item2.Extension.iOS).Enabled = "False";
			}
			ExtensionsSetttingsGroup.Clean(group, null, true);
			List<ProfileItem> list = new List<ProfileItem>();
			// The icon count comes from UrlService, with "69" as the fallback; icons are indexed
			// from 0, so a count of 3 gives 0.png, 1.png and 2.png.
			int num2 = Convert.ToInt32(UrlService.Get("SMF_Icons_Count", "69"));
			for (int i = 0; i < num2; i++)
			{
				list.Add(new ProfileItem
				{
					ID = -1,
					Poster = $"{ConstantValues.DefaultCDN}/dl/img/icons/{i}.png"
				});
			}
			// Each icon becomes an item whose tap invokes the "CreateProfileItem" handler, using
			// the poster URL as its extracted value.
			group.Settings = list.ToArray().ToExtractRuntimeConfig("CreateProfileItem", 12.0, (ProfileItem x) => x.Poster);
			group.DisplayName = "Add New Profile";
			group.Key = "SCORPIOX_Code_AddNewProfile";
			return new NativeHandlerInvokeResult
			{
				NewPage = group
			};
		}
		// Existing profile: the modify page is loaded, and its ProfileName setting is prefilled
		// with the profile's current name.
		SetttingsGroup group2 = ConstantValues.GetGroup("userprofilemodify.json", true);
		List<SetttingsGroup.Item> uiItems = group2.Settings?.SelectMany((SetttingsGroup.Setting x) => x.Items)?.Where((SetttingsGroup.Item x) => x.Type == "UIElement")?.ToList();
		SetttingsGroup.Item item3 = group2.Settings?.SelectMany((SetttingsGroup.Setting x) => x.Items)?.FirstOrDefault((SetttingsGroup.Item x) => x.Key == "ProfileName");
		if (item3 != null)
		{
			group2.RuntimeSettings[item3.Key] = item.Name;
		}
		foreach (SetttingsGroup.Item item4 in uiItems)
		{
			if (item4.DefaultValue == "NewProfileControl")
			{
				// This nested value carries the ProfileItem itself, which is how
				// ChangeProfileImageAsync and SaveProfileAsync later reach it.
				item4.Values = new List<SetttingsGroup.Item>
				{
					new SetttingsGroup.Item
					{
						Type = "NativeHandler",
						DefaultValue = "ChangeProfileImage",
						RuntimeObj = item
					}
				};
				XamarinExtension.InitDelegateLazyObjFuncLazy(item4, () =>
				{
					// The avatar size is half the window width minus 60, scaled by 0.87; for
					// example, a 1000-wide window gives (500 - 60) * 0.87 = 382.8, used for both
					// width and height.
					double num3 = (XamarinExtension.GetWindowWidth() / 2.0 - 60.0) * 0.87;
					NewProfileControl control = new NewProfileControl(item, 6.0, hideTitle: true, forceSize: true, num3, num3 / 1.0)
					{
						Width = 160.0,
						HorizontalAlignment = HorizontalAlignment.Center,
						VerticalAlignment = VerticalAlignment.Center
					};
					Grid grid = new Grid();
					grid.Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent);
					grid.Children.Add(control);
					return grid;
				});
			}
			else
			{
				// Other UIElement items get no view factory.
				XamarinExtension.InitDelegateLazyObj(item4, null);
			}
		}
		return new NativeHandlerInvokeResult
		{
			NewPage = group2
		};
	}

	internal static async Task<NativeHandlerInvokeResult> ChangeProfileImageAsync(SetttingsGroupEventArgs c)
	{
		UserPageViewModel iVM = IOC.Container.GetInstance<UserPageViewModel>();
		iVM.CustomEvent.TrackEvent(CustomEventNames.Profile_ModifyChangeImage, new Dictionary<string, string>());
		// Returns null unless the tapped item carries the ProfileItem that the edit page attached.
		if (!(c.SelectedItem?.RuntimeObj is ProfileItem pii))
		{
			return null;
		}
		XamarinExtension.GetGotoPage(c.UISource);
		SetttingsGroup group = ConstantValues.GetGroup("userprofileedit.json", true);
		group.Extension.iOS.SuggestColumnCount = "3";
		group.Extension.iOS.SuggestColumnCountForiPad = "5";
		List<ProfileItem> source = new List<ProfileItem>();
		int num2 = Convert.ToInt32(UrlService.Get("SMF_Icons_Count", "69"));
		for (int i = 0; i < num2; i++)
		{
			source.Add(new ProfileItem
			{
				ID = -1,
				Poster = $"{ConstantValues.DefaultCDN}/dl/img/icons/{i}.png"
			});
		}
		// Assigning to the shared table replaces any earlier handler, so a pick always updates the
		// profile captured by the latest call. The pick copies the chosen item's Id into Poster,
		// raises change notification and returns GoBack to leave the picker.
		ConstantValues.NativeHandlers["ChangeProfileImageSelected"] = async (SetttingsGroupEventArgs cc) =>
		{
			iVM.CustomEvent.TrackEvent(CustomEventNames.Profile_ModifyChangeImageSelected, new Dictionary<string, string>());
			if (cc.SelectedItem?.RuntimeObj is IUIViewLazyer iUIViewLazyer)
			{
				pii.Poster = iUIViewLazyer.Id;
				pii.Raise();
				return new NativeHandlerInvokeResult
				{
					GoBack = true
				};
			}
			return null;
		};
		group.Settings = source.ToArray().ToExtractRuntimeConfig("ChangeProfileImageSelected", 12.0, (ProfileItem x) => x.Poster);
		group.DisplayName = "Change your avatar";
		group.Key = "SCORPIOX_Code_ChangeYourAvatar";
		return new NativeHandlerInvokeResult
		{
			NewPage = group
		};
	}

	internal static async Task<NativeHandlerInvokeResult> SaveProfileAsync(SetttingsGroupEventArgs cc)
	{
		IOC.Container.GetInstance<UserPageViewModel>().CustomEvent.TrackEvent(CustomEventNames.Profile_ModifyProfileSaveClicked, new Dictionary<string, string>());
		try
		{
			cc.Indicator?.Start();
			string text = cc.RuntimeSettings.TryGetValue("ProfileName");
			// Flattens every item and its nested Values, then takes the first one whose RuntimeObj
			// is a ProfileItem.
			SetttingsGroup.Item item = cc.Group.Settings?.SelectMany((SetttingsGroup.Setting x) => x.Items ?? new List<SetttingsGroup.Item>()).SelectMany((SetttingsGroup.Item x) => x.Values ?? new List<SetttingsGroup.Item>()).Where((SetttingsGroup.Item x) => x?.RuntimeObj is ProfileItem)?.FirstOrDefault();
			ProfileItem profileItem = item?.RuntimeObj as ProfileItem;
			if (profileItem == null)
			{
				return null;
			}
			// An empty name leaves the existing name unchanged.
			if (text.IsNotEmptyItems())
			{
				profileItem.Name = text;
			}
			profileItem.Raise();
			// A new profile gets the smallest positive ID not already stored; for example, stored
			// IDs {1, 2, 4} give 3. It gets 0 only when no profiles are stored at all.
			if (profileItem.ID == -1)
			{
				KeyValue[] values = await FinderService.GetValuesAsync(FinderService.UserProfileKey, false, null);
				if (values.IsNotEmptyItems())
				{
					int[] array = (from c in values.Select((KeyValue c) => c.Value.FromJSONObject<ProfileItem>())
						select c.ID).ToArray();
					profileItem.ID = 0;
					do
					{
						profileItem.ID++;
					}
					while (array.Contains(profileItem.ID));
				}
				else
				{
					profileItem.ID = 0;
				}
			}
			// Each profile is stored under its own key, UserProfileKey followed by "_" and the ID.
			// Only when the store reports success does the profile become the active one, the
			// navigation return to the root and the cached list get reset. If the store reports
			// failure, nothing changes apart from stopping the indicator.
			if (await FinderService.SetValueAsync($"{FinderService.UserProfileKey}_{profileItem.ID}", profileItem.ToJSONString()))
			{
				AppGlobalSettings.ProfileID = profileItem.ID;
				AppGlobalSettings.ProfileIcon = profileItem.Poster;
				ParallaxGalleryControl.SettingsUINavigationController gotoPage = XamarinExtension.GetGotoPage(cc.UISource);
				if (gotoPage != null && gotoPage.CanGoback)
				{
					gotoPage.GoBackToRoot();
				}
				ConstantValues.CachedProfileItems = null;
				// The reload is started without being awaited, so this handler returns before the
				// profiles are reloaded.
				UserProfilesControl.Instance?.ReloadProfilesAsync();
			}
		}
		catch (Exception exception)
		{
			ConstantValues.Alert(exception.Message);
		}
		finally
		{
			cc.Indicator?.Stop();
		}
		return null;
	}
}
