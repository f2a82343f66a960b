/*
 * Main page object exposing a static Instance, a parent UI element collection and a cast button.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;


namespace WhisperUI
{
    public class MockMainPage
    {
        public static MockMainPage Instance;

        public UIElementCollection TheParent;

        public FrameworkElement CastButton { get; set; }

        internal void DoCheckRemote()
        {
        }
    }
}
