/*
 * Wraps a delegate that builds a XAML element on demand under a fixed id, and hands the element
 * out through CreateView. Unless NoCache is set, the first element built is kept in UIElement and
 * returned on later reads. Every element handed out that is a FrameworkElement gets this wrapper
 * as its Tag.
 */
using dalnefen.ScorpioPlayer.Core;
using dalnefen.Toolkit14;
using System;
using System.Collections.Concurrent;


namespace WhisperUI
{
    public class DeferedUIView : IUIViewLazyer, dalnefen.ToolkitRT.IUIViewLazyer
    {
        private readonly Func<Microsoft.UI.Xaml.UIElement> _callback;
        private readonly string id;

        public Action<float> ChangeViewCallback { get; set; }
        public int Height { get; set; }

        public int OrderIndex { get; set; }
        public event EventHandler<UIViewLazyerEventArgs> Selected;

        public DeferedUIView(Func<Microsoft.UI.Xaml.UIElement> callback, string id)
        {
            _callback = callback;
            this.id = id;
        }


        public bool NoCache { get; set; }
        public object UIElement { get; private set; }

        /// <summary>
        /// Support caching
        /// </summary>
        public Microsoft.UI.Xaml.UIElement CreateView
        {
            get
            {
                // With caching on, a stored element is returned as is and nothing is built; its
                // Tag is set again so it still points back at this wrapper.
                if (NoCache == false)
                {
                    if (UIElement is Microsoft.UI.Xaml.UIElement element)
                    {
                        if (element is Microsoft.UI.Xaml.FrameworkElement frameworkElement)
                        {
                            frameworkElement.Tag = this;
                        }

                        return element;
                    }            
                }
               

                // Reached when NoCache is true or nothing is stored yet. A null callback gives
                // null, which then overwrites the stored element.
                var rs = _callback?.Invoke();
                if (rs is Microsoft.UI.Xaml.FrameworkElement frameworkElement2)
                {
                    frameworkElement2.Tag = this;
                }

                // The element is stored even when NoCache is true, so turning caching back on
                // later reuses this last-built element.
                UIElement = rs;
                return rs;
            }
        }

        public string Id => id;
        public IIndicator Indicator { get; set; }
    }
}
