/*
 * Page that creates its own view model and makes it the data context for its markup bindings.
 */
using Microsoft.UI.Xaml.Controls;

namespace WhisperUI;
/// <summary>
/// Sentence Case Converter
/// </summary>
public sealed partial class ConvertCasePage : Page
{
    public ConvertCasePageViewModel VM = new();
    public ConvertCasePage()
    {
        this.InitializeComponent();
        // Bindings without an explicit source resolve against this same VM instance.
        DataContext = VM;
    }
}
