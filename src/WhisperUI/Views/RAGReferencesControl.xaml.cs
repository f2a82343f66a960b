/*
 * A user control that passes its References property through to a view model taken from the IOC
 * container. It sends button clicks to RevealCommand with the clicked chunk.
 */
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using PDFAnalyzer.VectorDB;

namespace WhisperUI;

public sealed partial class RAGReferencesControl : UserControl, IHasReferences
{
    /// <summary>
    /// Each control instance resolves its view model when the field is initialized, before
    /// InitializeComponent runs.
    /// </summary>
    private RAGReferencesControlViewModel VM = IOC.Container.GetInstance<RAGReferencesControlViewModel>();

    public RAGReferencesControl()
    {
        this.InitializeComponent();
        this.Loaded += BSPage_Loaded;
    }

    private void Btn_Click(object sender, RoutedEventArgs e)
    {
        // Only elements whose DataContext is a TextChunk trigger the command; other clicks do
        // nothing.
        if (sender is FrameworkElement btn && btn.DataContext is TextChunk textChunk)
        {
            VM.RevealCommand.Execute(textChunk);
        }
    }

    public List<TextChunk> References
    {
        get => VM.References;
        set => VM.References = value;
    }

    private async void BSPage_Loaded(object sender, RoutedEventArgs e)
    {
    }
}
