/*
 * Routes navigation and overlay presentation for the root page. Going back, closing, presenting
 * and dismissing go to CurrentFrame when one is set, while page navigation goes to
 * NavigateToPageCallback. With no CurrentFrame, Present adds the element to the Grid that holds
 * Frame and keeps a callback that removes it again; DismissPresented later runs that callback.
 */
using dalnefen.ScorpioPlayer.Core;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using Windows.ApplicationModel.DataTransfer.DragDrop.Core;
using Microsoft.UI.Xaml.Controls;
using dalnefen.ToolkitRT;


namespace WhisperUI
{
    public class DroidRootPageNavigator : IPageNavigator, IUIElementPresenter
    {

        public DroidFrameControl CurrentFrame { get; set; }

        public Action<Type, object, object> NavigateToPageCallback;

        public Microsoft.UI.Xaml.Controls.Frame Frame { get; set; }


        public bool TryGoBack()
        {
            // Returns false when no frame is set or the frame declines.
            return CurrentFrame?.TryGoBack() ?? false; 
        }

        public bool TryClose()
        {
            return CurrentFrame?.TryClose() ?? false;
        }

        public void NavigateToPage(Type page, object parameter, object payload)
        {

            NavigateToPageCallback?.Invoke(page, parameter, payload);
        }

        /// <summary>
        /// Holds one removal at a time: a second Present replaces it, so DismissPresented removes
        /// only the most recent element.
        /// </summary>
        Action _dismissPresentedCallback;
        public void Present(UIElement element)
        {
            if (CurrentFrame is null)
            {
                // If Frame is null or its parent is not a Grid, control falls through to
                // CurrentFrame, which is null here, so nothing is shown.
                var parent = ((FrameworkElement)Frame)?.Parent;
                if (parent is Microsoft.UI.Xaml.Controls.Grid grid)
                {
                    ((Panel)grid).Children.Add(element);
                    _dismissPresentedCallback = () =>
                    {
                        ((Panel)grid).Children.Remove(element);
                        _dismissPresentedCallback = null;
                    };
                    return;
                }
            }

            CurrentFrame?.Present(element);
        }
        public void DismissPresented()
        {
            if (CurrentFrame is null)
            {
                var parent = ((FrameworkElement)Frame)?.Parent;
                if (parent is Microsoft.UI.Xaml.Controls.Grid grid)
                {
                    _dismissPresentedCallback?.Invoke();
                    return;
                }
            }

            CurrentFrame?.DismissPresented();
        }
    }
}
