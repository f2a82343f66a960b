// Stand-in for CommunityToolkit.WinUI.UI.Controls.RangeSelector (CommunityToolkit.WinUI packages, not served
// by NuGet here): a control holding a start/end range inside Minimum..Maximum, snapped to StepFrequency,
// with the dependency properties the project binds. It has no default template of its own here.
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace CommunityToolkit.WinUI.UI.Controls
{
    /// <summary>
    /// No DefaultStyleKey is set and no template comes with this stub, so the control draws nothing
    /// unless the app supplies a Template. The Community Toolkit RangeSelector ships its own
    /// default template.
    /// </summary>
    public class RangeSelector : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(RangeSelector), new PropertyMetadata(0.0, OnLimitsChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(RangeSelector), new PropertyMetadata(1.0, OnLimitsChanged));

        public static readonly DependencyProperty RangeStartProperty = DependencyProperty.Register(
            nameof(RangeStart), typeof(double), typeof(RangeSelector), new PropertyMetadata(0.0, OnRangeChanged));

        public static readonly DependencyProperty RangeEndProperty = DependencyProperty.Register(
            nameof(RangeEnd), typeof(double), typeof(RangeSelector), new PropertyMetadata(1.0, OnRangeChanged));

        public static readonly DependencyProperty StepFrequencyProperty = DependencyProperty.Register(
            nameof(StepFrequency), typeof(double), typeof(RangeSelector), new PropertyMetadata(1.0));

        private bool coercing;

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double RangeStart
        {
            get => (double)GetValue(RangeStartProperty);
            set => SetValue(RangeStartProperty, value);
        }

        public double RangeEnd
        {
            get => (double)GetValue(RangeEndProperty);
            set => SetValue(RangeEndProperty, value);
        }

        public double StepFrequency
        {
            get => (double)GetValue(StepFrequencyProperty);
            set => SetValue(StepFrequencyProperty, value);
        }

        /// <summary>Raised when RangeStart or RangeEnd changes.</summary>
        public event EventHandler<RangeChangedEventArgs>? ValueChanged;

        private static void OnLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((RangeSelector)d).Coerce();

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (RangeSelector)d;
            if (selector.coercing) return;
            selector.Coerce();
            var which = e.Property == RangeStartProperty ? RangeSelectorProperty.MinimumValue : RangeSelectorProperty.MaximumValue;
            selector.ValueChanged?.Invoke(selector, new RangeChangedEventArgs((double)e.OldValue, (double)e.NewValue, which));
        }

        private double Snap(double value)
        {
            var step = StepFrequency;
            if (step > 0)
            {
                value = Minimum + Math.Round((value - Minimum) / step) * step;
            }
            return Math.Clamp(value, Minimum, Math.Max(Minimum, Maximum));
        }

        private void Coerce()
        {
            coercing = true;
            try
            {
                var start = Snap(RangeStart);
                var end = Snap(RangeEnd);
                if (start > end) start = end;
                if (start != RangeStart) RangeStart = start;
                if (end != RangeEnd) RangeEnd = end;
            }
            finally
            {
                coercing = false;
            }
        }
    }

    public enum RangeSelectorProperty
    {
        MinimumValue,
        MaximumValue,
    }

    public sealed class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(double oldValue, double newValue, RangeSelectorProperty changedRangeProperty)
        {
            OldValue = oldValue;
            NewValue = newValue;
            ChangedRangeProperty = changedRangeProperty;
        }

        public double OldValue { get; }
        public double NewValue { get; }
        public RangeSelectorProperty ChangedRangeProperty { get; }
    }
}
