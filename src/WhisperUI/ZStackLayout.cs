/*
 * Lays out timeline message blocks side by side. Each child whose DataContext is a TTSMessageBlock
 * gets a width of its duration in seconds times HalfTick.TimelineScale, is placed after the
 * previous one, and has its start offset stored back on the message.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using Windows.Foundation;
namespace WhisperUI;

public class ZStackLayout : NonVirtualizingLayout
{
    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    protected override Size ArrangeOverride(NonVirtualizingLayoutContext context, Size finalSize)
    {
        double offset = 0;
        foreach (UIElement child in context.Children)
        {
            if (child is FrameworkElement fr && fr.DataContext is TTSMessageBlock message)
            {
                // Zero-length messages are collapsed and skipped, so they take no space and keep
                // their old ArrangePosition.
                if(message.Duration == TimeSpan.Zero)
                {
                    child.Visibility = Visibility.Collapsed;
                    continue;
                }
                else
                {
                    child.Visibility = Visibility.Visible;
                }
                var width = message.Duration.TotalSeconds * HalfTick.TimelineScale;
                // With a scale of 10, blocks of 2 s and 3 s land at 0 (width 20) and 20 (width
                // 30), each spanning the full height.
                child.Arrange(new Rect(offset, 0, width, finalSize.Height));
                message.ArrangePosition = offset;
                offset += width;
            }
        }

        return finalSize;
    }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    protected override Size MeasureOverride(NonVirtualizingLayoutContext context, Size availableSize)
    {
        return availableSize;
    }
}
