using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;

namespace WhisperUI;

/// <summary>A rich text block the markdown / html renderers fill paragraph by paragraph.</summary>
public interface IRichTextContainer
{
    void AddParagraph(IRichTextParagraph paragraph);
    UIElement GetUIElement();
}

/// <summary>One paragraph of a <see cref="IRichTextContainer"/>.</summary>
public interface IRichTextParagraph
{
    double TextIndent { get; set; }
    void AddInlineRun(Bold run);
    void AddInlineRun(Run run);
    void AddInlineRun(Italic run);
    void AddInlineRun(LineBreak run);
    void AddInlineRun(Hyperlink run);
    void AddInlineRun(IRichTextContainer run);
    void AddInlineRun(TextBlock run);
}

/// <summary>Something that carries the retrieved text chunks an answer was based on.</summary>
public interface IHasReferences
{
    System.Collections.Generic.List<PDFAnalyzer.VectorDB.TextChunk> References { get; set; }
}
