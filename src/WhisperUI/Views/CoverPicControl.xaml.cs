/*
 * Shows a poster image and title for an item identified by its IMDb id, filled from a shared item
 * store resolved through the IOC container. The item-taking constructor subscribes to the store's
 * ItemUpdated event and also uses any result TryRequestItem returns at once. Both paths set Basic,
 * _poster and TheTitle, then raise PropertyChanged by hand for TheTitle and Poster, because those
 * properties have no notifying setters. A tap on some platforms plays a shake storyboard and opens
 * the item when it completes; on other platforms it opens the item immediately.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using dalnefen.ScorpioPlayer.Core;
using dalnefen.ScorpioPlayer.Core.Email;
using dalnefen.ScorpioPlayer.Core.NewPlayback;
using dalnefen.Toolkit14;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using MoviesFinder;
using WinUIEx;

namespace WhisperUI
{
    public sealed partial class CoverPicControl : UserControl, INotifyPropertyChanged
    {
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            private set { Set(nameof(IsBusy), ref isBusy, value); }
        }

        void Set<T>(string propertyName, ref T field, T value)
        {
            // Notifies only on a real change: null to null is no change, and a non-null field is
            // compared with Equals. For example, field "a" and value "a" raise nothing, while
            // field null and value "x" assign and notify.
            if (field == null && value != null || field != null && !field.Equals(value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private MoviesFinder.IContinueItem _item;

        public MoviesFinder.IContinueItem Item
        {
            get { return _item; }
            set { Set(nameof(Item), ref _item, value); }
        }
        /// <summary>
        /// Field initializers run before either constructor body, so both services exist before the
        /// item constructor subscribes or requests.
        /// </summary>
        private ICustomEvent CustomEvent = IOC.Container.GetInstance<ICustomEvent>();
        private IIMDbIItemStore<IMovieBasic> _source = IOC.Container.GetInstance<IIMDbIItemStore<IMovieBasic>>();
        public CoverPicControl()
        {
            this.InitializeComponent();

            // Scales the border's XAML size by 1.5, or by 2.0 when IsM1 is set, so a width of 200
            // becomes 300 or 400.
            if (XamarinExtension.IsiPad)
            {
                var j = 1.5;
                if (XamarinExtension.IsM1)
                {
                    j = 2.0;
                }
                if (this.SourceImageBorder.Width != double.NaN)
                {
                    this.SourceImageBorder.Width *= j;
                }
                if (this.SourceImageBorder.Height != double.NaN)
                {
                    this.SourceImageBorder.Height *= j;
                }
            }
        }
        IMovieBasic Basic;
        string _poster;
        /// <summary>
        /// Updates for other IMDb ids are ignored. Basic is stored even when PictureUrl is missing
        /// or does not parse, so Poster can still fall back to Basic.PosterUrl.
        /// </summary>
        private void Service_ItemUpdated(object sender, TypedEventArgs<IMovieBasic> e)
        {
            var mb = e?.Value;
            if (mb != null && mb.IMDbId == Item?.IMDbId)
            {
                this.Basic = mb;
                if (mb?.PictureUrl is { } uri &&
                    Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var the_uri))
                {
                    // The fields and notifications are applied through RunAtUI so that bindings
                    // update on the UI thread.
                    IOC.RunAtUI(() =>
                    {
                        this._poster = the_uri.ToString();
                        this.TheTitle = mb.Title;
                        this.PropertyChanged?.Invoke(this, new(nameof(this.TheTitle)));
                        this.PropertyChanged?.Invoke(this, new(nameof(this.Poster)));
                    });
                }
            }
        }
        /// <summary>
        /// Resolves in order: the parsed picture URL, then Basic.PosterUrl, then an empty string,
        /// so a binding never receives null.
        /// </summary>
        public string Poster { get { return (_poster ?? Basic?.PosterUrl) ?? string.Empty; } }
        public string TheTitle { get; set; }
        public CoverPicControl(IContinueItem item) : this()
        {
            // Assigns the backing field directly, so no PropertyChanged is raised for Item.
            _item = item;
            // Subscribing before the request lets an update raised after TryRequestItem still
            // reach Service_ItemUpdated.
            _source.ItemUpdated += Service_ItemUpdated;
            if (Item?.IMDbId != null)
            {
                var mb = _source.TryRequestItem(Item?.IMDbId);
                if (mb != null && mb?.IMDbId == Item?.IMDbId)
                {
                    try
                    {
                        this.Basic = mb;
                        if (mb?.PictureUrl is { } uri &&
                            Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var the_uri))
                        {
                            this._poster = the_uri.ToString();
                            this.TheTitle = mb.Title;
                            this.PropertyChanged?.Invoke(this, new(nameof(this.TheTitle)));
                            this.PropertyChanged?.Invoke(this, new(nameof(this.Poster)));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is sent, and the returned task is not
                        // awaited.
                        MailingService.SendMailTextAsync(ex.Message);
                    }
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void PosterImage_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (XamarinExtension.IsDROID || XamarinExtension.IsUWP || XamarinExtension.IsiPad)
            {
                if (SourceImageBorder is { } e2)
                {
                    // A fresh transform on each tap becomes both the render transform and the
                    // target of the X and Y shake animations; a failure while setting the targets
                    // is swallowed and the storyboard still begins.
                    var translate = new Microsoft.UI.Xaml.Media.CompositeTransform() { };
                    try
                    {
                        Storyboard.SetTarget(this.shakeSBX, translate as DependencyObject);
                        Storyboard.SetTarget(this.shakeSBY, translate as DependencyObject);
                        e2.RenderTransform = translate;
                    }
                    catch (Exception)
                    {

                    }
                    // Navigation waits for the shake to finish; ShakeSB_Completed removes this
                    // handler again.
                    this.shakeSB.Completed += ShakeSB_Completed;
                    this.shakeSB.Begin();
                }
            }
            else
            {
                _ = XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this, null, null, null, false, dontlightren: true);
            }
        }

        private void ShakeSB_Completed(object sender, object e)
        {
            // Unsubscribing first means each Begin leads to a single navigation, rather than the
            // count growing with every tap.
            this.shakeSB.Completed -= ShakeSB_Completed;
            _ = XamarinExtension.IIMDbItemTappedStatic(this.Item.IMDbId, this, null, null, null, false, dontlightren: true);
        }
    }
}
