/*
 * A user control that hosts a Frame, navigates it to a given page once loaded, and sets its close
 * button, back button and scrolling from each page's payload. Every NavigateToPage call pushes its
 * payload onto a history stack and applies it. Going back pops that stack and reapplies the
 * payload now on top, so the controls match the page shown. The root panel's single child is
 * switched between a ScrollViewer wrapping the Frame and the bare Frame. Elements passed to
 * Present go into a separate panel and are removed through a stored callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Scripture;
using Scripture.Extensions;

#nullable enable

namespace WhisperUI {
    public sealed partial class DroidFrameControl
        : UserControl, IPageNavigator, IUIElementPresenter, INotifyPropertyChanged {
        /// <summary>
        /// The page hosted by this view.
        /// </summary>
        public Type Page { get; }

        /// <summary>
        /// The parameters passed to the hosted page when navigated.
        /// </summary>
        public object? Parameter { get; }

        /// <summary>
        /// The payloads passed to the hosted page when navigated.
        /// </summary>
        public object? Payload { get; }

        /// <summary>
        /// The frame embedded in this control.
        /// </summary>
        public Frame Frame { get; set; }

        public ScrollViewer Scroller { get; set; }

        /// <summary>
        /// Holds the removal for the element most recently passed to Present; a second Present
        /// replaces it.
        /// </summary>
        private Action? _dismissPresentedCallback;

        /// <summary>
        /// The callback to be used when the close button is being clicked.
        /// </summary>
        public Action? CloseCallback { get; set; }

        /// <summary>
        /// The top entry is the payload of the page last navigated to; TryGoBack pops one entry per
        /// backward step.
        /// </summary>
        private readonly Stack<object?> _payloadsHistory
            = new();

        private object? _lastPayload;

        public DroidFrameControl(
            Type page, object? parameter, object? payload
        ) {
            Page = page;
            Parameter = parameter;
            Payload = payload;

            InitializeComponent();

            Frame = new Frame();
            Scroller = new ScrollViewer();

            // Sets the buttons and scroller layout before the page exists; the navigation itself
            // waits for Loaded.
            ApplyPageConfig(payload);

            closeBtn.Click += (_, _)
                => CloseCallback?.Invoke();
            backBtn.Click += (_, _)
                => TryGoBack();

            Frame.Navigated
                += (_, _)
                => PropertyChanged?.Invoke(
                    this, new PropertyChangedEventArgs(nameof(CanGoBackFrame))
                );

            Loaded += DroidFrameControl_Loaded;
        }

        private void ApplyPageConfig(
            object? payload
        ) {
            _lastPayload = payload;

            // Scrolling stays on unless a payload dictionary sets HasScroller to false.
            var hasScroller = true;

            // Only a Dictionary<string, object> payload is read. A missing key leaves that
            // button's current visibility as it is, so an earlier page's setting carries over. A
            // value that is not a bool throws InvalidCastException.
            if (
                payload is Dictionary<string, object> d
            ) {
                if (d.ContainsKey("HasCloseButton")) {
                    var hasCloseButton = (bool)d["HasCloseButton"];

                    closeBtn.Visibility = hasCloseButton.AsVisibility();
                }

                if (d.ContainsKey("HasBackButton")) {
                    var hasBackButton = (bool)d["HasBackButton"];

                    backBtnGrid.Visibility = hasBackButton.AsVisibility();
                }

                if (d.ContainsKey("HasScroller")) {
                    hasScroller = (bool)d["HasScroller"];
                }
            }
            else {
                // Any other payload, null included, shows both buttons.
                closeBtn.Visibility = true.AsVisibility();
                backBtnGrid.Visibility = true.AsVisibility();
            }

            // Index 0 of root holds the host child. Example: moving from a scrolling page to one
            // with HasScroller false finds a ScrollViewer first, removes it, detaches the Frame
            // and adds the bare Frame.
            if (hasScroller) {
                // Attach cz page has scroller.
                if (root.Children.FirstOrDefault() == null) {
                    if (Scroller.Content == null) {
                        Scroller.Content = Frame;
                    }

                    root.Children.Add(Scroller);
                }
                else if (root.Children.FirstOrDefault()!.GetType() !=
                         typeof(ScrollViewer)) {
                    root.Children.RemoveAt(0);
                    Scroller.Content = Frame;
                    root.Children.Add(Scroller);
                }
            }
            else {
                // Attach cz page has no scroller.
                if (root.Children.FirstOrDefault() == null) {
                    // The Frame must leave the Scroller before it is added to root, because a XAML
                    // element can have only one parent.
                    if (Scroller.Content != null) {
                        Scroller.Content = null;
                    }

                    root.Children.Add(Frame);
                }
                else if (root.Children.FirstOrDefault()!.GetType() !=
                         typeof(Frame)) {
                    root.Children.RemoveAt(0);
                    Scroller.Content = null;
                    root.Children.Add(Frame);
                }
            }
        }

        public bool CanGoBackFrame => Frame?.CanGoBack ?? false;

        private void DroidFrameControl_Loaded(
            object  sender,
            RoutedEventArgs e
        ) {
            // Unsubscribing keeps a later Loaded from navigating to the first page again.
            Loaded -= DroidFrameControl_Loaded;
            NavigateToPage(Page, Parameter, Payload);
        }

        public bool TryClose() {
            CloseCallback?.Invoke();

            return true;
        }

        /// <summary>
        /// Goes back in the frame and restores the previous page's settings; with no frame history
        /// it invokes CloseCallback instead. Returns true in both cases.
        /// </summary>
        public bool TryGoBack() {
            if (Frame.CanGoBack) {
                Frame.GoBack();

                // Drops the current page's payload, so the peek that follows finds the payload of
                // the page being returned to. An empty stack falls back to null, which shows both
                // buttons.
                _payloadsHistory.TryPop(out _);

                if (_payloadsHistory.TryPeek(out var payload)) {
                    ApplyPageConfig(payload);
                }
                else {
                    ApplyPageConfig(null);
                }

                return true;
            }

            CloseCallback?.Invoke();

            return true;
        }

        // IPageNavigator form: the payload is a name/value dictionary.
        public void NavigateToPage(Type page, object? parameter, Dictionary<string, object>? payload) => NavigateToPage(page, parameter, (object?)payload);

        public void NavigateToPage(
            Type    page,
            object? parameter,
            object? payload
        ) {
            // The payload is pushed and applied before Navigate, so the stack top and the layout
            // already match the new page.
            _payloadsHistory.Push(payload);

            ApplyPageConfig(payload);

            // On DROID the reused scroller is reset to the top, so the new page does not open at
            // the old offset.
            if (Scroller?.Content != null &&
                XamarinExtension.IsDROID) {
                Scroller.ScrollToVerticalOffset(0);
            }

            Frame.Navigate(page, parameter);
        }

        public void Present(
            UIElement element
        ) {
            parent.Children.Add(element);
            // The closure captures this element, so dismissing removes exactly it and clears the
            // field.
            _dismissPresentedCallback = () => {
                parent.Children.Remove(element);
                _dismissPresentedCallback = null;
            };
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler? PropertyChanged;

        public void DismissPresented() {
            _dismissPresentedCallback?.Invoke();
        }
        #endregion
    }
}
