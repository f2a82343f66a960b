/*
 * Code-behind for a page holding a text editor whose content the view model reads and replaces
 * through callbacks. When the page is reached with a transcription result carrying JSON, it loads
 * that JSON and the display name as the suggested file.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI
{
    public sealed partial class EditorPage : Page
    {
        public WhisperUI.Apps.WhisperUI.EditorPageViewModel VM = IOC.Container.GetInstance<WhisperUI.Apps.WhisperUI.EditorPageViewModel>();

        public EditorPage()
        {
            InitializeComponent();
            Loaded += EditorPage_Loaded;

            // The callbacks let the view model get and set the editor text without holding a
            // reference to the control.
            VM.GetTextCallback = () => editor.Text;

            VM.SetTextCallback = c => editor.Text = c;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            if (e.Parameter is TranscribeResult result)
            {
               // A result with empty JSON leaves the editor and suggested name unchanged.
               if(result.JSON.IsNotEmptyItems())
               {
                    VM.SuggestFile = result.DisplayName;
                    editor.Text = result.JSON;
               }
            }
        }

        void EditorPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the handler runs only for the first load; it does nothing else.
            this.Loaded -= EditorPage_Loaded;
        }
    }
}
