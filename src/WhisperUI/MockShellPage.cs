/*
 * Carries a root element collection and a Dispather as plain settable properties.
 */
using WhisperUI;

namespace WhisperUI
{
    public class MockShellPage
    {
        public Microsoft.UI.Xaml.Controls.UIElementCollection Root { get; set; }
        public Windows.UI.Core.CoreDispatcher Dispather { get; set; }
    }
}
