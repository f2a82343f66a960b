/*
 * Draws a progress strip as vector geometry: each TileProgressItem becomes a 10-by-10 cell, a
 * filled square when IsOn is true and a square outline made of four lines when it is false. Cells
 * are laid left to right and wrap to a new row before one would pass the window width taken from
 * the container. Values that are not an ObservableCollection of TileProgressItem pass through
 * unchanged. TileProgressItem's auto-properties raise no change event themselves; PropertyChanged
 * fires only when GenericRaisePropertyChanged is called.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;

using Windows.Foundation;

namespace WhisperUI;
public class TileProgressItem : INotifyPropertyChangedSystem
{
    public event PropertyChangedEventHandler PropertyChanged;

    #region Properties  

    #region TaskId  

    public string TaskId { get;set; }

    #endregion

    #region IsOn  
    public bool IsOn { get;set; }

    public void GenericRaisePropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    # endregion

    #endregion
}

public class ByteToColorConverter : IValueConverter
{
    public static double Width = 630;
    public UIElement UIParameter { get; set; }
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is ObservableCollection<TileProgressItem> bits)
        {
            // The layout width comes from the window accessor on every call, so a re-conversion
            // after a resize wraps at the new width.
            var width = IOC.Container.GetInstance<IWindowAccessor>().Width;
            GeometryGroup group = new GeometryGroup();
            int offsetX = 0;
            int offsetY = 0;
            // On and off cells both advance by one cell, so an item's position depends only on its
            // index, not on its state.
            foreach(var c in bits)
            {
                if (c.IsOn)
                {
                    group.Children.Add(new RectangleGeometry() { Rect = new Rect(new Point(offsetX, offsetY), new Size(10, 10)) });
                    offsetX += 10;
                    // Wraps once the next cell would not fit. With width 630, a cell at 620 still
                    // fits because 630 is not above 630; offsetX then becomes 630, 640 exceeds
                    // 630, and the row breaks after 63 cells.
                    if(offsetX + 10 > width)
                    {
                        offsetY += 10;
                        offsetX = 0;
                    }
                }
                else
                {
                    // Top, left, right and bottom edges of the cell, giving an unfilled outline.
                    group.Children.Add(new LineGeometry() { StartPoint = new Point(offsetX, offsetY), EndPoint = new Point(offsetX + 10,offsetY) });
                    group.Children.Add(new LineGeometry() { StartPoint = new Point(offsetX, offsetY), EndPoint = new Point(offsetX, offsetY + 10) });
                    group.Children.Add(new LineGeometry() { StartPoint = new Point(offsetX + 10, offsetY), EndPoint = new Point(offsetX + 10, offsetY + 10) });
                    group.Children.Add(new LineGeometry() { StartPoint = new Point(offsetX, offsetY + 10), EndPoint = new Point(offsetX + 10, offsetY + 10) });
                    offsetX += 10;
                    if (offsetX + 10 > width)
                    {
                        offsetY += 10;
                        offsetX = 0;
                    }
                }

            }
            // A new GeometryGroup is built on every conversion, so changing the collection needs a
            // fresh binding update to redraw.
            return group;
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}
