/*
 * Code-behind for a timeline of message blocks. It hands its Messages collection to a view model
 * taken from the IOC container, reloads whenever Messages changes, and reacts to view-model
 * notifications by rescaling block offsets, rebuilding half ticks and moving a position marker.
 * Pointer and manipulation handlers let the user drag blocks sideways while pressed, and the
 * offset is stored in each block's TranslateX. A slider sets the shared static
 * HalfTick.TimelineScale. Tapping a block or a TimelineMarkerUpdated event selects that block and
 * moves the marker to it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Markup;

namespace WhisperUI
{
    public sealed partial class TimelineBlocksControl : UserControl, INotifyPropertyChangedSystem, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the pointer pressed and released handlers. Both manipulation handlers move their
        /// element only while it is true.
        /// </summary>
        private bool _pressed = false;

        /// <summary>
        /// Resolved as a field initializer, so it exists before the constructor wires the callbacks
        /// below.
        /// </summary>
        public TimelineBlocksControlViewModel VM = IOC.Container.GetInstance<TimelineBlocksControlViewModel>();

        public TimelineBlocksControl()
        {
            this.InitializeComponent();
            // Gives the view model the control's XamlRoot when it asks, which is null while the
            // control is not in a visual tree.
            VM.GetXamlRootCallback = new Func<XamlRoot?>(() =>
            {
                return XamlRoot;
            });
            // Each new Messages value is copied into the view model and followed by an awaited
            // LoadAsync.
            RegisterPropertyChangedCallback(MessagesProperty, new DependencyPropertyChangedCallback(async (a, b) =>
            {
                VM.Messages = this.Messages;
                await VM.LoadAsync();
            }));
            VM.PropertyChanged += (a, b) =>
            {
                // Blocks with a zero offset are skipped. The others are recomputed against the
                // current scale, then the half ticks are rebuilt and the repeater is invalidated
                // so layout runs again.
                if (b.PropertyName == "RaiseMessageChanged" && this.blocksRepeater != null)
                {
                    foreach (TTSMessageBlock block in Messages)
                    {
                        if (block.TranslateX != 0)
                        {
                            // recalculate X
                            var posInSeconds = (block.TranslateX) / HalfTick.TimelineScale;
                            block.TranslateX = posInSeconds * HalfTick.TimelineScale;
                        }
                    }
                    VM.RebuildHalfTicks();
                    this.blocksRepeater?.InvalidateArrange();
                    this.blocksRepeater?.InvalidateMeasure();
                }

                if (b.PropertyName == "TimelineMarkerPosition")
                {
                    // The marker transform is only touched inside IOC.RunAtUI.
                    IOC.RunAtUI(()=>
                    {
                        if (positionMarker.RenderTransform is CompositeTransform render)
                        {
                            string val = positionMarker.Tag as string;
                            if (val != null)
                            {
                                // The marker's Tag must be a string that AsDouble can read.
                                // Otherwise the marker stays where it is.
                                var tag = val.AsDouble();
                                if (tag != null)
                                {
                                    var offset = (double)tag;
                                    // Example: ArrangePosition 300, marker position 2.5 s and
                                    // scale 40 give 300 + 100 = 400. A Tag offset of 10 then puts
                                    // the marker at 410.
                                    var newOffset = VM.TimelineMarkerCurrentBlock.ArrangePosition + VM.TimelineMarkerPosition.TotalSeconds * HalfTick.TimelineScale;
                                    render.TranslateX = newOffset + offset;
                                }
                            }
                        }
                    });
                }
            };
            // Takes the same path as tapping a block.
            VM.TimelineMarkerUpdated += (a, b) =>
            {
                MoveMarker(b);
            };
        }

        public static readonly DependencyProperty MessagesProperty = DependencyProperty.Register(nameof(Messages), typeof(ObservableCollection<TTSMessageBlock>), typeof(TimelineBlocksControl), new PropertyMetadata(null));
        public ObservableCollection<TTSMessageBlock> Messages
        {
            get { return (ObservableCollection<TTSMessageBlock>)GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }

        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register(nameof(Project), typeof(TTSProject), typeof(TimelineBlocksControl), new PropertyMetadata(null));
        public TTSProject Project
        {
            get { return (TTSProject)GetValue(ProjectProperty); }
            set
            {
                // A null project leaves the current scale unchanged. The scale is updated before
                // the value is stored.
                if (value != null)
                {
                    HalfTick.TimelineScale = value.Scale;
                }
                SetValue(ProjectProperty, value);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The move cursor is shown over a block and the arrow is restored on exit.
        /// </summary>
        private void Border_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            ProtectedCursor = Microsoft.UI.Input.InputSystemCursor.Create(InputSystemCursorShape.SizeAll);
        }

        private void Border_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            ProtectedCursor = Microsoft.UI.Input.InputSystemCursor.Create(InputSystemCursorShape.Arrow);
        }

        private void Border_PointerPressed(object sender, PointerRoutedEventArgs e)
        {
            _pressed = true;
        }

        private void Border_PointerReleased(object sender, PointerRoutedEventArgs e)
        {
            _pressed = false;
        }

        /// <summary>
        /// Despite its name, this handles manipulation deltas and adds each horizontal delta to the
        /// element's transform.
        /// </summary>
        private void Border_PointerMoved(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            if (_pressed)
            {
                if (sender is UIElement target)
                {
                    if (target.RenderTransform is CompositeTransform transform)
                    {
                        // Dragging is ignored when the project or the toggle switch turns on
                        // auto-arrange.
                        if (Project?.AutoArrange == true)
                            return;
                        if (AutoArrangeToggleSwitch.IsOn)
                            return;

                        transform.TranslateX += e.Delta.Translation.X;
                        if (sender is FrameworkElement frameworkElement)
                        {
                            if (frameworkElement.DataContext is TTSMessageBlock block)
                            {
                                // The block's TranslateX mirrors the transform so the offset
                                // survives rescaling and re-layout.
                                block.TranslateX = transform.TranslateX;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same accumulation as block dragging, but with no auto-arrange check and nothing stored
        /// on a data item.
        /// </summary>
        private void PlaybackPosition_PointerMoved(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            if (_pressed)
            {
                if (sender is UIElement target)
                {
                    if (target.RenderTransform is CompositeTransform transform)
                    {
                        transform.TranslateX += e.Delta.Translation.X;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until the repeater exists.
        /// </summary>
        private void Slider_ValueChanged(object sender, RangeBaseValueChangedEventArgs e)
        {
            if (this.blocksRepeater != null)
            {
                HalfTick.TimelineScale = e.NewValue;

                foreach (TTSMessageBlock block in Messages)
                {
                    if (block.TranslateX != 0)
                    {
                        // recalculate X
                        var posInSeconds = block.TranslateX / e.OldValue;
                        block.TranslateX = posInSeconds * HalfTick.TimelineScale;
                    }
                }
                VM.RebuildHalfTicks();
                this.blocksRepeater?.InvalidateArrange();
                this.blocksRepeater?.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Acts only when the tapped element's DataContext is a TTSMessageBlock.
        /// </summary>
        private void Border_Tapped(object sender, Microsoft.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (sender is UIElement target)
            {
                if (target is FrameworkElement frameworkElement)
                {
                    if (frameworkElement.DataContext is TTSMessageBlock block)
                    {
                        MoveMarker(block);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps exactly one block selected, then raises Selected on every item so each binding
        /// refreshes.
        /// </summary>
        private void MoveMarker(TTSMessageBlock bt)
        {
            foreach (var item in Messages)
                item.Selected = false;
            bt.Selected = true;
            foreach (var item in Messages)
                item.RaisePropertyChanged("Selected");
            if (positionMarker.RenderTransform is CompositeTransform render)
            {
                string val = positionMarker.Tag as string;
                if (val != null)
                {
                    var tag = val.AsDouble();
                    if (tag != null)
                    {
                        var offset = (double)tag;
                        // The marker goes to the block's start plus the Tag offset, with no
                        // elapsed time added. Example: ArrangePosition 300 and Tag 10 give 310.
                        render.TranslateX = bt.ArrangePosition + offset;
                    }
                }
            }
        }
    }
}
