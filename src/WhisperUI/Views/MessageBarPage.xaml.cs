/*
 * Hosts a view model taken from the container, makes it the data context before the XAML is built,
 * and asks it to load its data once the page is loaded.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI
{
    public sealed partial class MessageBarPage : Page, INotifyPropertyChangedSystem, System.ComponentModel.INotifyPropertyChanged
    {
        public MessageBarControlViewModel VM = IOC.Container.GetInstance<MessageBarControlViewModel>();

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public MessageBarPage()
        {
            // Set before InitializeComponent so bindings created from the XAML see the view model
            // from the start.
            DataContext = VM;
            this.InitializeComponent();
            Loaded += Control_Loaded;
        }



        /// <summary>
        /// Runs on every Loaded event, so LoadAsync runs again if the page is loaded again.
        /// </summary>
        private async void Control_Loaded(object sender,RoutedEventArgs e)
        {
            await VM.LoadAsync();
        }

        /// <summary>
        /// Stores nothing itself; reads and writes go straight to the view model.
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
}
