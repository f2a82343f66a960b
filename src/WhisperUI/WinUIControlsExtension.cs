/*
 * Builds a RangeSelector in code and binds it to a view model by property name. CutVideo switches
 * it on or off, and its two ends edit StartTimeTS and EndTimeTS through one converter from the
 * given resources.
 */
using dalnefen.Toolkit14;
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;

namespace WhisperUI
{
    public static class WinUIControlsExtension
    {
        public static RangeSelector GetRangeSelector(this ViewModelBase VM, ResourceDictionary Resources)
        {
            // The selector works on a fixed 0 to 1000 scale in whole steps; the converter maps
            // between that scale and the view model's TimeSpan values.
            RangeSelector rangeSelector = new() { Maximum = 1000, Minimum = 0, StepFrequency = 1 };
            // OneWay binding: the selector follows CutVideo but never writes it back.
            Binding isEnableBind = new() { Source = VM, Path = new PropertyPath("CutVideo"), Mode = BindingMode.OneWay };
            rangeSelector.SetBinding(RangeSelector.IsEnabledProperty, isEnableBind);
            // The paths are plain strings, so the compiler cannot check them and VM must expose
            // properties with exactly these names. The shared converter gets "Start" or "End" as
            // its parameter to tell the two ends apart.
            Binding startBind = new() { Source = VM, Path = new PropertyPath("StartTimeTS"), Mode = BindingMode.TwoWay, Converter = (IValueConverter)Resources["TimeSpanTimeSpanDoubleValueConverter"], ConverterParameter = "Start" };
            rangeSelector.SetBinding(RangeSelector.RangeStartProperty, startBind);
            Binding endBind = new() { Source = VM, Path = new PropertyPath("EndTimeTS"), Mode = BindingMode.TwoWay, Converter = (IValueConverter)Resources["TimeSpanTimeSpanDoubleValueConverter"], ConverterParameter = "End" };
            rangeSelector.SetBinding(RangeSelector.RangeEndProperty, endBind);
            return rangeSelector;
        }
    }
}
