/*
 * A user control that holds one TitleSpecs value in Item and raises PropertyChanged on each
 * assignment, so data bindings can pick up the new value.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI
{
    public sealed partial class MovieSpecControl : UserControl,INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public MovieSpecControl()
        {
            this.InitializeComponent();
        }
        private TitleSpecs _item;
        /// <summary>
        /// The event fires on every set, even if the same value is assigned again, since no
        /// equality check comes first; with no subscribers, the null-conditional call does nothing.
        /// </summary>
        public TitleSpecs Item { get => _item; set {   _item = value; PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(nameof(Item))); } }
    }
}
