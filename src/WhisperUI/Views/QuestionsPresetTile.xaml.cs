/*
 * Defines a tile user control that exposes a click command, title, badge text, subtitle,
 * description and image source as dependency properties, so each can be bound from XAML or set in
 * code. Each registration is static and defaults to null. Each CLR wrapper only reads or writes
 * through GetValue and SetValue on its matching field. The constructor loads the control's XAML
 * markup through InitializeComponent.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace WhisperUI
{
    public sealed partial class QuestionsPresetTile : UserControl
    {
        /// <summary>
        /// The registered name matches the wrapper property further down, as the XAML convention
        /// for dependency properties expects, and the owner type ties the property to this tile.
        /// </summary>
        public static readonly DependencyProperty ClickCommandProperty =
              DependencyProperty.Register("ClickCommand", typeof(SimpleCommand), typeof(QuestionsPresetTile), new PropertyMetadata(null));


        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(QuestionsPresetTile), new PropertyMetadata(null));
        

        public static readonly DependencyProperty BadgeStringProperty =
            DependencyProperty.Register("BadgeString", typeof(string), typeof(QuestionsPresetTile), new PropertyMetadata(null));


        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register("Subtitle", typeof(string), typeof(QuestionsPresetTile), new PropertyMetadata(null));


        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(QuestionsPresetTile), new PropertyMetadata(null));

        /// <summary>
        /// Typed as object rather than an image type, so it accepts any value; the presets control
        /// assigns the output of a converter here.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(object), typeof(QuestionsPresetTile), new PropertyMetadata(null));

        public QuestionsPresetTile()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The wrappers hold no logic beyond GetValue and SetValue, because bindings and styles set
        /// the dependency property directly and bypass the wrapper.
        /// </summary>
        public SimpleCommand ClickCommand
        {
            // Until a value is set, the cast returns the null default from the metadata.
            get { return (SimpleCommand)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string BadgeString
        {
            get { return (string)GetValue(BadgeStringProperty); }
            set { SetValue(BadgeStringProperty, value); }
        }

        public string Subtitle
        {
            get { return (string)GetValue(SubtitleProperty); }
            set { SetValue(SubtitleProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public object Source
        {
            get { return (object)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
