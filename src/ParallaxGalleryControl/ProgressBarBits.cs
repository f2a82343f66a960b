/*
 * Draws a horizontal bar from a string of '0' and '1' characters. Each run of equal characters
 * becomes one Grid column whose star width is that run's share of the string length. Runs of '1'
 * are filled with the Foreground brush and other runs with the Background brush. Setting Bits
 * calls the property callback, which rebuilds every column and rectangle through Render.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using System;
using System.Collections.Generic;

namespace ParallaxGalleryControl
{
    public class ProgressBarBits : UserControl
    {
        // must provide the number of bits in XAML. Can contains ending zero digits.
        // Use a string instead of an array because we can directly add the string to a control in XAML.
        public string Bits
        {
            get { return (string)GetValue(BitsProperty); }
            set { SetValue(BitsProperty, value); }
        }

        public static readonly DependencyProperty BitsProperty =
            DependencyProperty.Register("Bits", typeof(string), typeof(ProgressBarBits), new PropertyMetadata(default(string), (obj, args) =>
            {
                var control = obj as ProgressBarBits;
                if (control != null)
                {
                    if (args.NewValue != args.OldValue)
                    {
                        control.Render();
                    }
                }
            }));
        public ProgressBarBits()
        {
            Content = new Grid();
        }

        private Grid root => Content as Grid;

        /// <summary>
        /// Rebuilds from scratch on each call, so columns and rectangles from the previous Bits
        /// value are cleared first; a null or empty value leaves an empty grid.
        /// </summary>
        private void Render()
        {
            root.ColumnDefinitions.Clear();
            root.Children.Clear();

            if (string.IsNullOrEmpty(Bits))
            {
                return;
            }

            int index = 0;

            // Keys are run start positions and values are (is a '1' run, run length); for
            // "0011100" this ends as 0 → (false, 2), 2 → (true, 3), 5 → (false, 2).
            var segments = new Dictionary<int, (bool, int)>();
            while(index < Bits.Length)
            {
                var indexOf1 = Bits.IndexOf('1', index);
                if (indexOf1 == -1)
                {
                    segments[index] = (false, Bits.Length - index);
                    break;
                }

                var indexOf0 = Bits.IndexOf('0', indexOf1);
                if (indexOf0 == -1)
                {
                    indexOf0 = Bits.Length;
                }

                // When the run starts with '1', index equals indexOf1, so this zero-length entry
                // is overwritten by the next line under the same key and no empty column is made.
                segments[index] = (false, indexOf1 - index);
                segments[indexOf1] = (true, indexOf0 - indexOf1);
                index = indexOf0;
            }
            
            foreach(var i in segments)
            {
                // Star widths are relative, so a run of 3 in a 7-character string gets 3/7 of the
                // bar.
                double width = (double)i.Value.Item2 / Bits.Length;
                
                root.ColumnDefinitions.Add(new()
                {
                    Width = new(width, GridUnitType.Star)
                });

                var segment = new Microsoft.UI.Xaml.Shapes.Rectangle();

                // With no Path, the binding yields the brush object itself, as held by the
                // property when Render runs.
                var binding = new Binding()
                {
                    Source = i.Value.Item1 ? Foreground : Background,
                    Mode = BindingMode.OneWay
                };
                BindingOperations.SetBinding(segment, Microsoft.UI.Xaml.Shapes.Rectangle.FillProperty, binding);
              
                Grid.SetColumn(segment, root.ColumnDefinitions.Count - 1);
                root.Children.Add(segment);
            }
        }
    }
}
