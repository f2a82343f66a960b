/*
 * Shows one episode and starts its playback. UpdateIMDbID parses JSON into an EpisodeItem and
 * assigns it to Item, which raises PropertyChanged for bindings. A poster tap is throttled to once
 * per three seconds. On Android, UWP or iPad it plays a shake animation and starts playback when
 * the animation finishes; on other platforms it starts playback at once.
 */
using dalnefen.Toolkit14;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.ComponentModel;
using WinRT.Interop;

namespace WhisperUI
{
    public sealed partial class EpisodeControl : UserControl, INotifyPropertyChanged, IIMDbUpdater
    {
        SimpleCommand DownloadCommand;

        public static double Sec = 1;
        SimpleCommand PlayCommand;
        /// <summary>
        /// Raises PropertyChanged only on a real change: null to null raises nothing, and a value
        /// whose Equals matches the current field is ignored.
        /// </summary>
        void Set<T>(string propertyName, ref T field, T value)
        {
            if (field == null && value != null || field != null && !field.Equals(value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        EpisodeItem headerText;
        public EpisodeItem Item
        {
            get => headerText; set
            {
                Set(nameof(Item), ref headerText, value);

            }
        }

        IIMDbIItemStore<IMovieBasic> _source
        = IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>();
        public EpisodeControl()
        {
            DownloadCommand = new SimpleCommand(
           (o) =>
           {
           });

            PlayCommand = new SimpleCommand(
         (o) =>
         {
             // Hands the item and this control's progressBar to the detail page; if no page
             // instance exists, the tap does nothing.
             MovieDetailPage.Instance?.Item_PlayRequest(Item, progressBar);
         });
            InitializeComponent();
            // This must run after InitializeComponent, which creates SourceImage. On Android TV it
            // scales a 100×100 image to 120×120.
            if (XamarinExtension.IsDROIDTV)
            {
                SourceImage.Width *= 1.2;
                SourceImage.Height *= 1.2;
                Padding = new Thickness(12.0);
            }
        }

        public void UpdateIMDbID(string imdbId)
        {
            var ffff = imdbId.FromJSONObject<EpisodeItem>();
            if (ffff.Description.IsNotEmptyItems())
            {
                // Only non-empty descriptions are passed through TakeStringEX with a limit of 200.
                ffff.Description = ffff.Description.TakeStringEX(200);
            }
            Item = ffff;
        }
        public void UpdateSize(int width, int height)
        {
            Width = width;
            Height = height;

        }

        public void UpdateIContinue(IIMDbProgress item)
        {
            return;
        }



        public event PropertyChangedEventHandler PropertyChanged;


        public UIElementCollection TheParent
        {
            get => MockMainPage.Instance?.TheParent;
        }

        private void PosterImage_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            // The key is the class name, not the instance, so one tap blocks taps on every
            // EpisodeControl for three seconds.
            if (!RateLimitor.CanEnter(nameof(EpisodeControl), TimeSpan.FromSeconds(3)))
            {
                return;
            }
            if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
            {
                // If SourceImageBorder is null on these platforms, neither the animation nor
                // playback runs.
                if (SourceImageBorder is { } aa)
                {
                    var transform = new Microsoft.UI.Xaml.Media.CompositeTransform();

                    try
                    {
                        Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBX, transform);
                        Microsoft.UI.Xaml.Media.Animation.Storyboard.SetTarget(shakeSBY, transform);
                        aa.RenderTransform = transform;
                    }
                    catch (Exception ex)
                    {

                    }
                    // Removing the handler before adding it keeps repeated taps from attaching it
                    // twice, which would start playback twice.
                    shakeSB.Completed -= ShakeSB_Completed;
                    shakeSB.Completed += ShakeSB_Completed;
                    shakeSB.Begin();
                    return;
                }
            }
            else
            {
                PlayCommand?.Execute(null);
            }
        }

        private void ShakeSB_Completed(object sender, object e)
        {
            // The handler detaches itself, so the next tap adds a fresh subscription.
            shakeSB.Completed -= ShakeSB_Completed;
            PlayCommand?.Execute(null);

        }
    }
}
