/*
 * Page that displays the rolling message log. It binds to the view model from the IOC container
 * and runs the view model's load step whenever the page is loaded. It also passes MaxLines through
 * to the view model, so the line limit can be set on the page.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using CommunityToolkit.WinUI.Animations;
using CommunityToolkit.WinUI;
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Media.Animation;
using CliWrap;
using Microsoft.UI.Xaml.Media.Imaging;
using Path = System.IO.Path;
using Whisper.net;
using H.NotifyIcon;
using WinUIEx;
using Microsoft.UI;
using Windows.Storage.Pickers;
using Windows.Storage;
using Newtonsoft.Json.Linq;
using FFmpegInteropX;
using Windows.UI.Text.Core;
using Windows.UI.Text;
using ComputeSharp;
using System.Collections.Concurrent;

namespace WhisperUI;

public sealed partial class MessageBarControl : Page, INotifyPropertyChangedSystem, System.ComponentModel.INotifyPropertyChanged
{
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The field is initialized before the constructor body runs, so DataContext can be set before
    /// InitializeComponent builds the bindings.
    /// </summary>
    public MessageBarControlViewModel VM = IOC.Container.GetInstance<MessageBarControlViewModel>();

    public MessageBarControl()
    {
        this.DataContext = VM;
        this.InitializeComponent();

        this.Loaded += Control_Loaded;
    }

    /// <summary>
    /// Runs on every Loaded event, so re-adding the page to the visual tree repeats the tracking
    /// call.
    /// </summary>
    private async void Control_Loaded(object sender, RoutedEventArgs e)
    {
        await VM.LoadAsync();
    }

    /// <summary>
    /// Stores nothing itself; 0 leaves the view model's ten-line fallback in effect.
    /// </summary>
    public int MaxLines
    {
        get => VM.MaxLines;
        set
        {
            VM.MaxLines = value; 

        }
    }
}
