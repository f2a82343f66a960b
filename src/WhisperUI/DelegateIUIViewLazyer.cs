/*
 * Adapts a view-producing callback to the toolkit's lazy view interface under a fixed id. Every
 * read of CreateView calls the callback again and keeps the newest element in UIElement; a null
 * callback yields null.
 */
using Microsoft.UI.Xaml;

namespace WhisperUI
{
    public class DelegateIUIViewLazyer : dalnefen.ToolkitRT.IUIViewLazyer
    {
        private readonly Func<UIElement> _callback;
        private readonly string id;

        public bool NoCache { get; set; } = true;

        public DelegateIUIViewLazyer(Func<UIElement> callback, string id)
        {
            _callback = callback;
            this.id = id;
        }
        /// <summary>
        /// Null until CreateView is first read, then the element from the latest read.
        /// </summary>
        public object UIElement { get; private set; }

        public UIElement CreateView
        {
            get
            {
                var uiElement = _callback?.Invoke();
                UIElement = uiElement;
                return uiElement;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public dalnefen.Toolkit14.IIndicator Indicator
        {
            get; set;
        }

        public event EventHandler<dalnefen.Toolkit14.UIViewLazyerEventArgs> Selected;
    }
}
