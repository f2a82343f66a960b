/*
 * Extension methods that walk the XAML visual tree through VisualTreeHelper: one climbs toward the
 * root for the nearest ancestor of a given type, the other enumerates descendants level by level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;

namespace ParallaxGalleryControl;

public static class ViewHelper
{
    /// <summary>
    /// The search starts at the parent, so the element itself is never returned even if it is a T;
    /// it returns null once the root is passed without a match.
    /// </summary>
    public static T FindParent<T>(this DependencyObject child) where T : class
    {
        DependencyObject parentObject = VisualTreeHelper.GetParent(child);

        //check if the parent matches the type we're looking for
        if (parentObject == null)
            return default;
        if (parentObject is T parent)
            return parent;
        else
            return parentObject.FindParent<T>();
    }

    public static IEnumerable<DependencyObject> ChildrenBreadthFirst(this DependencyObject obj, bool includeSelf = false)
    {
        if (includeSelf)
            yield return obj;

        var queue = new Queue<DependencyObject>();
        queue.Enqueue(obj);

        // Children are yielded lazily as each level is dequeued, so stopping the enumeration early
        // skips the rest of the traversal.
        while (queue.Count > 0)
        {
            obj = queue.Dequeue();
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);

            for (int i = 0; i < childrenCount; ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                yield return child;
                queue.Enqueue(child);
            }
        }
    }
} 
