/*
 * Turns a string into a grid of 10-by-10 cells for a XAML binding. Each '1' becomes a filled
 * square, and any other character becomes an outlined square drawn as four lines. Cells run left
 * to right and wrap by the render width, all collected in one GeometryGroup.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using System;
using Windows.Foundation;

namespace ParallaxGalleryControl;

public class ByteToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is string sValue)
        {
            // The width starts at 630. A parameter whose text converts to a double replaces it,
            // and a positive width from the current option overrides both.
            double renderWidth = 630;
            if ((parameter?.ToString()?.AsDouble() ?? null) is { } wdd)
                renderWidth = wdd;
            // BitsRenderWidth is tried first, and BitsRenderWidthInternal only when that yields
            // null.
            if ((Initializer.CurrentOption?.BitsRenderWidth?.Invoke() ?? Initializer.CurrentOption?.BitsRenderWidthInternal?.Invoke()) is { } funcPadding and > 0)
                renderWidth = funcPadding;
            var combinedGeometry = new GeometryGroup();
            int x = 0;
            int y = 0;
            foreach (var c in sValue)
            {
                if (c == '1')
                {
                    combinedGeometry.Children.Add(new RectangleGeometry()
                    {
                        Rect = new Rect(new((float)x, (float)y), new Size(10, 10))
                    });

                    x += 10;
                    // The wrap check runs after placing a cell. At width 630 a cell still lands at
                    // x=620, because 620+10 is not over 630; x then becomes 630, 640 exceeds it,
                    // so each row holds 63 cells.
                    if (x + 10 > renderWidth)
                    {
                        y += 10;
                        x = 0;
                    }
                    continue;
                }

                // Any character other than '1', including '0' or a space, gets the outline: top,
                // left, right, then bottom edge.
                combinedGeometry.Children.Add(new LineGeometry()
                {
                    StartPoint = new Point(x, y),
                    EndPoint = new Point(x + 10, y)
                });

                combinedGeometry.Children.Add(new LineGeometry()
                {
                    StartPoint = new Point(x, y),
                    EndPoint = new Point(x, y + 10)
                });

                combinedGeometry.Children.Add(new LineGeometry()
                {
                    StartPoint = new Point(x + 10, y),
                    EndPoint = new Point(x + 10, y + 10)
                });

                combinedGeometry.Children.Add(new LineGeometry()
                {
                    StartPoint = new Point(x, y + 10),
                    EndPoint = new Point(x + 10, y + 10)
                });

                x += 10;
                if (x + 10 > renderWidth)
                {
                    y += 10;
                    x = 0;
                }
            }
            return combinedGeometry;
        }
        // Non-string values, null included, produce no geometry.
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotSupportedException();
    }
}
