/*
 * Code-behind for the questions presets control. It takes its view model from the IOC container
 * when the control is created and builds one command that all tiles share. The helper toi turns a
 * ChatGPTPreset into a QuestionsPresetTile: it translates the description and title, sets the
 * preset as the DataContext, wires the shared command and converts the icon into the image source.
 * When the command runs with a ChatGPTPreset, it awaits GPTCommon.GetCurrentModelGPTPathAsync.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.Animations;
using ComputeSharp.WinUI;
using H.NotifyIcon.Core;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Shapes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ParallaxGalleryControl;
using DORTAREL.Toolkit.Std;
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Xml.Serialization;
using Whisper.net;
using Whisper.net.Ggml;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.UI.Notifications;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class QuestionsPresetsControl : UserControl
    {
        /// <summary>
        /// Resolved in a field initializer, which runs before the constructor body and so before
        /// InitializeComponent.
        /// </summary>
        private QuestionsPresetsControlViewModel VM = IOC.Container.GetInstance<QuestionsPresetsControlViewModel>();

        SimpleCommand RevealExplorerCommand;

        public QuestionsPresetsControl()
        {
            RevealExplorerCommand = new SimpleCommand(async (i) =>
            {
                // The as cast yields null for a null parameter or one that is not a preset, so
                // those clicks do nothing.
                var c = i as ChatGPTPreset;
                if (c != null)
                {
                    await GPTCommon.GetCurrentModelGPTPathAsync();
                }
            });
            this.InitializeComponent();
            // The handler is attached after InitializeComponent, and Loaded fires later, when the
            // control enters the visual tree.
            Loaded += BSPage_Loaded;
        }

        private async void BSPage_Loaded(object sender, RoutedEventArgs e)
        {

        }

        ParallaxGallery ParallaxGalleryInstance;

        private QuestionsPresetTile toi(ChatGPTPreset c)
        {
            // Each call creates a new tile, and setting the preset as its DataContext lets
            // bindings inside the tile inherit it.
            var screenshotTile = new QuestionsPresetTile()
            {
                Description = XamarinExtension.Translate(c.desciption),
                DataContext = c,
                Title = XamarinExtension.Translate(c.title),
                ClickCommand = RevealExplorerCommand,
                Source = new FuncConverter().Convert(c.icon, null, "IconFileToImageConverter_", null),
            };

            return screenshotTile;
        }

    }
}
