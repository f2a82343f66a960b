/*
 * A page that supplies a side menu keyed by translated labels and passes navigation content to
 * RaiseOnNavigatedTo. RightMenus builds a new dictionary with three entries on every read, so
 * callers never share it. Of those entries, only the add entry has a body, which invokes the
 * "NewServer" native handler with a null argument. RaiseOnNavigatedTo compares a string navigation
 * parameter against "LOADSUBS".
 */
using System;
using System.Collections.Generic;
using Windows.Storage.Streams;
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using Newtonsoft.Json;
using Windows.System;
using static System.Runtime.InteropServices.JavaScript.JSType;
using static System.Runtime.InteropServices.JavaScript.JSType;
using dalnefen.Toolkit14;
using AngleSharp.Dom;

namespace WhisperUI;

public sealed partial class NetworkPage : Page, MoviesFinder.NativeNavigable, IDismissable
{
    public NetworkPage() {
        this.InitializeComponent();
        this.Loaded += this.MainPage_Loaded;
    }

    public System.Action HideSelf { get; set; }

    public static Dictionary<string, Action> RightMenus
    {
        get
        {
            var dic = new Dictionary<string, Action>();

            // The keys are translated strings, so if two translations come out equal, the later
            // assignment overwrites the earlier entry and the menu shows fewer items.
            var select = Extension.Translate("IXREVIK_Code_Select");
            dic[select] = (() => { });
            var sort = Extension.Translate("IXREVIK_Code_Sort");
            dic[sort] = (() => { });
            var add = Extension.Translate("IXREVIK_Code_Add");
            dic[add] = (() => { ConstantValues.NativeHandlers["NewServer"]?.Invoke(null); });
            return dic;
        }
    }

     void MainPage_Loaded(object sender, RoutedEventArgs e) {
        
    }

    protected override void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e) {
        RaiseOnNavigatedTo(e.Content);
    }
    public void RaiseOnNavigatedTo(object e) {
        if (e is string str) {
            if (str == "LOADSUBS") {
            }
        }
    }


}
