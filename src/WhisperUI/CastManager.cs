/*
 * Builds and runs the cast-target menu: it merges paired devices from GlobalApp.Finder with
 * receivers found through the injected IGoogleTV, shows them with XamarinExtension.BuildMenu, then
 * acts on the label the user picks. The chosen target lives in AppGlobalSettings.CastToDevice and
 * CurrentDevice, which other code also reads. A paired device is stored there by its P4 value and
 * a receiver by its name. The constructor forwards the IGoogleTV connection event as
 * IsCastingChanged, which is also raised after every menu pick and by StopCast. Choices are
 * matched back only by display text, so the labels built here must match the comparisons in the
 * pick callback.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using MoviesFinder;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Foundation;
using static System.SystemExtension;
using Microsoft.UI.Dispatching;

namespace WhisperUI;

public class CastManager : ICastManager
{
    public IUIElementPresenter UIElementPresenter { get; set; }

    public CastManager(IGoogleTV googleTV)
    {
        GoogleTV = googleTV;
        // Connection changes reported by the cast layer reach listeners of this manager through
        // the handler below.
        GoogleTV.ConnectionChanged += GoogleTV_ConnectionChanged;
    }

    private void GoogleTV_ConnectionChanged(object? sender, EventArgs e)
    {
        IsCastingChanged?.Invoke(this, EventArgs.Empty);
    }

    private IGoogleTV GoogleTV { get; }

    public event EventHandler IsCastingChanged;

    public async Task ShowMenuAsync(FrameworkElement showAt, UIElementCollection parent, Action<Control> callback)
    {
        try
        {

            AppGlobalSettings.TryVibration();

            // The paired-device list is fetched only when the cached Finder.Devices is empty;
            // otherwise the existing list is reused.
            if (GlobalApp.Finder.Devices.IsEmptyItems())
            {
                await GlobalApp.Finder.GetValuesAsync(GlobalApp.Finder.DevicesKey);
            }

            // Menu order is the pair entry, the unpair entry (only when paired devices exist),
            // paired devices, discovered receivers, and last the stop-casting entry.
            var actions = new List<string>();
            actions.Add("TT_PairDevice".Translate());
            if (GlobalApp.Finder.Devices.IsNotEmptyItems())
                actions.Add("TT_UnpairDevice".Translate());
            if (GlobalApp.Finder.Devices.IsNotEmptyItems())
                foreach (var item in GlobalApp.Finder.Devices)
                {
                    string st = string.Empty;
                    // With ShowDeviceCode on, the P4 code is appended to the label, e.g. value
                    // "Den" and P4 "X9" give "Den - [X9]". A leading " * " marks the device whose
                    // P4 equals CurrentDevice.
                    if (AppGlobalSettings.ShowDeviceCode)
                    {
                        st = " - [" + item.P4 + "]";
                    }
                    if (AppGlobalSettings.CurrentDevice == item.P4)
                    {
                        actions.Add(" * " + item.Value + st);
                    }
                    else
                    {
                        actions.Add(item.Value + st);
                    }
                }


            {
                // Receiver discovery is skipped while a debugger is attached, so the menu then
                // holds only paired devices and the fixed entries.
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    var items = await GoogleTV.GetItemsAsync();
                    if (items.IsNotEmptyItems())
                        foreach (var item in items)
                        {
                            // A receiver already selected in IGoogleTV overwrites the global
                            // state: casting is switched on and CurrentDevice becomes that
                            // receiver's name.
                            if (item.IsSelected)
                            {
                                AppGlobalSettings.CastToDevice = true;
                                AppGlobalSettings.CurrentDevice = item.Name;
                                actions.Add(" * " + item.Name);
                            }
                            else
                            {
                                actions.Add(item.Name);
                            }
                        }
                }


                // The stop entry appears only when casting is on and a current device is recorded.
                if (AppGlobalSettings.CastToDevice && (string.IsNullOrEmpty(AppGlobalSettings.CurrentDevice) == false))
                {
                    actions.Add("TT_StopCasting".Translate());
                }


            }

            XamarinExtension.BuildMenu(actions.ToArray(),
                 async a =>
                 {
                     var items = await GoogleTV.GetItemsAsync();
                     // When the text equals a discovered receiver name, that receiver is selected.
                     // SelectItem does its work on a background task, so IsSelected may not be
                     // updated yet when IsCastingChanged fires below.
                     if (items.IsNotEmptyItems() && items.FirstOrDefault(c => c.Name == a) != null)
                     {
                         AppGlobalSettings.CastToDevice = false;
                         AppGlobalSettings.CurrentDevice = a;
                         GoogleTV.SelectItem(a);
                         AppGlobalSettings.TryVibration();
                     }
                     if (a == ("TT_StopCasting".Translate()))
                     {
                         StopCast();
                     }

                     // Pairing opens TheContentDialog and awaits it; the device list is not
                     // reloaded here afterwards.
                     if (a == ("TT_PairDevice".Translate()))
                     {
                         var contentDialogNew = new TheContentDialog();
                         await contentDialogNew.ShowAsync();
                     }
                     // Unpairing opens a second menu of paired devices, labelled with their P4
                     // codes. Picking one deletes it by Key and then reloads the list.
                     if (a == ("TT_UnpairDevice".Translate()) && GlobalApp.Finder.Devices.IsNotEmptyItems())
                     {
                         XamarinExtension.BuildMenu(GlobalApp.Finder.Devices.ToArray(),
                                 async r =>
                                 {
                                     await GlobalApp.Finder.DeleteAsync(r.Key);
                                     await GlobalApp.Finder.GetValuesAsync(GlobalApp.Finder.DevicesKey);
                                 },
                                    r => r.Value + " - [" + r.P4 + "]",
                                     (showAt ?? HomePage.Instance?.CastButton),
                                    null,
                                    "",
                                    "",
                                    false,
                                    (parent ?? RootPage.Instance?.TheParent ?? MockMainPage.Instance?.TheParent),
                                    callback ?? new Action<Control>(cb =>
                                    {
                                        // The default callback makes the menu control span three
                                        // grid rows of its parent.
                                        Grid.SetRowSpan(cb, 3);

                                    }),
                                    true,
                                    true,
                                    null,
                                    null,
                                    null,
                                    UIElementPresenter);
                     }
                     if (GlobalApp.Finder.Devices.IsNotEmptyItems())
                     {
                         foreach (var item in GlobalApp.Finder.Devices)
                         {
                             // The picked label is split on '*', trimmed, and its last piece is
                             // compared with the label rebuilt as above, e.g. " * Den - [X9]"
                             // yields "Den - [X9]". If the label format changes in one place, it
                             // must change in both.
                             if (a.SplitChar("*", StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).LastOrDefault() == (item.Value + (AppGlobalSettings.ShowDeviceCode ? " - [" + item.P4 + "]" : string.Empty)).Trim())
                             {
                                 // A match switches casting to the paired device by its P4 value
                                 // and drops the receiver connections through GoogleTV.Clear.
                                 AppGlobalSettings.CurrentDevice = item.P4;
                                 AppGlobalSettings.CastToDevice = true;
                                 GoogleTV.Clear();
                                 AppGlobalSettings.TryVibration();

                                 // The tunnel is resolved from the container and restarted by
                                 // awaiting StopAsync before StartAsync.
                                 var proxy = IOC.Container.GetInstance<IDeviceTunnel>();

                                 await proxy.StopAsync();
                                 await proxy.StartAsync();


                             }
                         }
                     }
                     // Raised after every pick, whichever entry was chosen.
                     IsCastingChanged?.Invoke(this, EventArgs.Empty);
                 },
                 c => c ?? "",
                 showAt ?? HomePage.Instance?.CastButton,
                                    null,
                                    "",
                                    "",
                                    false,
                                    parent ?? RootPage.Instance?.TheParent,
                                    callback ?? new Action<Control>(cb =>
                                    {
                                        Grid.SetRowSpan(cb, 3);

                                    }),
                                    true,
                                    true,
                                    null,
                                    null,
                                    null,
                                    UIElementPresenter);
        }
        catch (Exception e)
        {
            // Any failure while gathering devices or building the menu is written out with
            // WriteMessage and is not rethrown.
            XamarinExtension.WriteMessage(e.Message);
            XamarinExtension.WriteMessage(e.StackTrace);

        }



    }
    /// <summary>
    /// Turns casting off, forgets the current device, drops the receiver connections, and notifies
    /// listeners.
    /// </summary>
    public void StopCast()
    {
        AppGlobalSettings.CastToDevice = false;
        AppGlobalSettings.TryVibration();

        if (AppGlobalSettings.CastToDevice == false)
        {
            AppGlobalSettings.CurrentDevice = string.Empty;
        }
        GoogleTV.Clear();

        IsCastingChanged?.Invoke(this, EventArgs.Empty);

    }
}
