using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace WhisperUI
{
    public sealed partial class ReportAIControl : UserControl
    {
        public ReportAIControl()
        {
            // Loads the XAML content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
