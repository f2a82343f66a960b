/*
 * Code-behind for the add-word page: it takes its view model from the IOC container and points
 * that view model's callbacks at the page's XamlRoot and its editor text.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI;
using System.Collections.Concurrent;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using WinUIEx.Messaging;
using Windows.Foundation;

namespace WhisperUI
{
    public sealed partial class AddWordPage : Page
    {
        public AddWordPageViewModel VM = IOC.Container.GetInstance<AddWordPageViewModel>();

        public AddWordPage()
        {
            this.InitializeComponent();
            // The lambdas read XamlRoot and editor.Text each time they are called, so they always
            // see current values.
            VM.GetXamlRootCallback = () => XamlRoot;
            VM.GetTextCallback = () => editor.Text;
            VM.SetTextCallback = (c) => editor.Text = c;
        }
    }
}
