/*
 * Holds one tab's data: its position, priority, key, display name, optional content or element,
 * and an optional page type with a delegate that produces a parameter.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;

namespace ParallaxGalleryControl
{
    public class TabViewItem : dalnefen.Toolkit14.ITranslatable
    {
        /// <summary>
        /// Only code inside this assembly can set Index.
        /// </summary>
        public int Index { get; internal set; }
        public int Priority { get; set; }
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public object? Content { get; set; }
        public UIElement? BodyContent { get; set; }
        public Type? PageType { get; set; }
        public Func<object>? PageParameter { get; set; }
    }
}
