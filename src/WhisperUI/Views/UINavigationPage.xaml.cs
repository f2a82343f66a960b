/*
 * Hosts a settings navigation controller built from the settings group passed in during navigation
 * and adds it to the page body. Any other navigation parameter leaves the page empty.
 */
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Security.Cryptography;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Windows.UI;
using Windows.UI.StartScreen;
using Windows.UI.WebUI;
using WinRT;
using static System.Net.WebRequestMethods;
namespace WhisperUI;

public sealed partial class UINavigationPage : Page
{
    public ParallaxGalleryControl.SettingsUINavigationController CurrentSettingsUINavigationController;
    /// <summary>
    /// This is set only for one specific group key and keeps the last controller created for that
    /// key.
    /// </summary>
    public static ParallaxGalleryControl.SettingsUINavigationController UserPage = null;
    public UINavigationPage()
    {
        this.InitializeComponent();


    }







    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        if (e.Parameter is dalnefen.Toolkit14.SetttingsGroup arg)
        {
            var controller = new ParallaxGalleryControl.SettingsUINavigationController(arg.Clean());
            // Keys are matched exactly. A group with any other key only becomes this page's
            // current controller.
            if (arg.Key == "CM_Favorite")
            {
                ConstantValues.NetworkNavController=controller;
            }
            if (arg.Key == "IXREVIK_SCORPIOPLUS")
            {
                UserPage = controller;
            }
            this.CurrentSettingsUINavigationController = controller;
            this.ui_body.Children.Add(controller);

        }
    }





}
