/*
 * Walks up the visual tree by recursion and returns the nearest ancestor of type T, never the
 * child itself, or null at the root.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using System.Runtime.CompilerServices;

namespace dalnefen.Toolkit14
{
    public static class UIHelper
    {
        public static T FindParent<T>(DependencyObject child) where T : class
        {
            var parent = VisualTreeHelper.GetParent(child);
            if (parent == null) return null;
            if (parent is T p) return p;
            return FindParent<T>(parent);
        }
    }
}
