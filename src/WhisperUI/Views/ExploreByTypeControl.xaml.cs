/*
 * Provides an explore view that either hands a configured playlist group to subscribers of
 * Selected or, through a command, loads a playlist page view model and navigates to it. The
 * constructor stores itself in a static field, builds the command and then loads the XAML.
 * GotoAsync raises Selected with the group. Both paths end by stopping the optional Indicator.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using WinUIEx;
using Windows.Foundation;
using Windows.Foundation.Collections;
using dalnefen.Toolkit14;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using MonoTorrent;
using Newtonsoft.Json;
using DORTAREL.Toolkit.Std;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using H.NotifyIcon.Core;
using Windows.Storage;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI;

public sealed partial class ExploreByTypeControl : UserControl, IUIViewLazyer
{
    /// <summary>
    /// Holds the most recently constructed control, since each constructor call overwrites it.
    /// </summary>
    public static ExploreByTypeControl Instance;
    public IIndicator Indicator { get; set; }
    public SimpleCommand ExploreCommand { get; set; }
    public event EventHandler<UIViewLazyerEventArgs> Selected;
    public async Task GotoAsync(string[] ids,string target)
    {
        var channellist = ConstantValues.GetGroup("playlists.json", true);
        channellist.Key = target;
        channellist.DisplayName = target;
        // A null ids array leaves Settings null instead of throwing, because of the
        // null-conditional call.
        channellist.Settings = ids?.ToExtractRuntimeConfig();
        // The null-conditional chain skips the clear when Extension or iOS is missing.
        if (channellist.Extension?.iOS?.CenterBarSettings != null)
        {
            channellist.Extension.iOS.CenterBarSettings = null;
        }
        
        Selected?.Invoke(this, new UIViewLazyerEventArgs
        {
            Group = channellist,
        });
        // The indicator is stopped only after every Selected handler has returned; GotoAsync
        // itself never starts it.
        Indicator?.Stop();
    }

    private ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
    public ExploreByTypeControl()
    {
        Instance = this;

        ExploreCommand = new SimpleCommand(async (where) =>
        {
            CustomEvent.TrackEvent(
                CustomEventNames.ExplorePage,
                new Dictionary<string, string>()
                {
                    ["Where"] = where?.ToString()
                });

            var c = where?.ToString();
            // Loading and navigation happen only when the UseNativeGrid flag is absent; with the
            // flag set, the command only records the tracking event.
            if (!extensionfeatureflag.HasFeatureFlag("UseNativeGrid"))
            {
                var VM = IOC.Container.GetInstance<PlaylistPageViewModel>();
                // The string form of the command parameter becomes the playlist type, so a null
                // parameter gives a null type.
                VM.PlaylistType = c;
                Indicator?.Start();
                await VM.LoadAsync();
                XamarinExtension.GotoPage(this, VM);
                Indicator?.Stop();
            }
        });
        // The command is assigned before InitializeComponent, so it is already set when the XAML
        // loads.
        this.InitializeComponent();

    }

    /// <summary>
    /// Returns an empty Id; CreateView hands back this same control rather than a new one.
    /// </summary>
    public string Id => "";
    public UIElement CreateView => this;
}
