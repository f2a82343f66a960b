/*
 * A tappable switcher control whose ShowCommand gives haptic feedback and raises Selected. On
 * Android it can also open a menu built from configured labels, and picking an entry raises
 * ViewClicked with that label. The JSON constructor loads the title and labels. The parameterless
 * constructor only raises Selected. ClickedOnItem copies a chosen item's text into TextTitle and
 * notifies bindings.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using System;
using System.ComponentModel;
using Microsoft.UI.Xaml;

namespace WhisperUI
{
    public sealed partial class PlaylistSwitherControl : Microsoft.UI.Xaml.Controls.UserControl, IUIViewLazyer, INotifyPropertyChangedSystem, INotifyPropertyChanged
    {

        public event EventHandler<UIViewLazyerEventArgs> Selected;
        public string TextTitle { get; set; }
        /// <summary>
        /// Returns null whenever VM is null.
        /// </summary>
        public string Id => VM?.PlaylistType;
        public IIndicator Indicator { get; set; }
        public UIElement CreateView => this;
        public IUIElementPresenter UIElementPresenter { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<TypedEventArgs<object>> ViewClicked;


        private PlaylistPageViewModel VM;
        public SimpleCommand ShowCommand;
        private string[] _labels;











        public PlaylistSwitherControl(string json = null)
        {
            if (json != null)
            {
                // The anonymous instance gives FromJSONObject the shape to fill, so only Title and
                // a string array Labels are read.
                var tag = json.FromJSONObject(new
                {
                    Title = "",
                    Labels = new string[0]
                });

                _labels = tag.Labels;
                TextTitle = tag?.Title;
            }

            ShowCommand = new SimpleCommand(async (where) =>
            {
                // On other platforms the command does nothing, not even raise Selected.
                if (XamarinExtension.IsDROID)
                {
                    AppGlobalSettings.TryVibration();
                    Selected?.Invoke(this, new UIViewLazyerEventArgs());

                    // The menu needs both a presenter to show it and at least one label.
                    if (UIElementPresenter != null && _labels.IsNotEmptyItems())
                    {
                        // Each label is listed by its own text. Clicking one raises ViewClicked
                        // carrying that label string as Value.
                        _labels.BuildMenu<string>(
                                   onClick: s => this.ViewClicked?.Invoke(this, new TypedEventArgs<object>
                                   {
                                       Value = (object)s
                                   }),
                                   viewModeName: s => $"{s}",
                                   UIElementPresenter: UIElementPresenter
                               );
                    }





                }
            });
            this.InitializeComponent();
        }

        public PlaylistSwitherControl()
        {
            // Unlike the JSON constructor, this runs on every platform and never builds a menu.
            ShowCommand = new SimpleCommand(async (where) =>
            {
                AppGlobalSettings.TryVibration();
                Selected?.Invoke(this, new UIViewLazyerEventArgs());
            });
            this.InitializeComponent();
        }



        public void ClickedOnItem(object item)
        {
            var text = item?.ToString();
            // Null or empty text leaves the title unchanged. The TextTitle setter raises no
            // notification, so the event is raised here by hand.
            if (text != null && text.IsNotEmptyItems())
            {
                TextTitle = text;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextTitle)));
            }


        }
    }
}
