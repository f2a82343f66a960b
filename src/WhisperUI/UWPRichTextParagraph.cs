/*
 * Wraps a WinUI Paragraph: text inlines are appended directly, and controls are embedded through
 * InlineUIContainer.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
namespace WhisperUI;

public class UWPRichTextParagraph : IRichTextParagraph
{
    public Paragraph paragraph;

    public UWPRichTextParagraph()
    {
        paragraph = new Paragraph();
    }

    /// <summary>
    /// Passes through to the wrapped paragraph's first-line indent.
    /// </summary>
    public double TextIndent
    {
        get
        {
            return paragraph.TextIndent;
        }
        set
        {
            paragraph.TextIndent = value;
        }
    }

    public void AddInlineRun(Bold run)
    {
        paragraph.Inlines.Add(run);
    }

    public void AddInlineRun(Run run)
    {
        paragraph.Inlines.Add(run);
    }

    public void AddInlineRun(Italic run)
    {
        paragraph.Inlines.Add(run);
    }

    public void AddInlineRun(LineBreak run)
    {
        paragraph.Inlines.Add(run);
    }

    public void AddInlineRun(Hyperlink run)
    {
        paragraph.Inlines.Add(run);
    }

    /// <summary>
    /// Embeds another container's RichTextBlock in a ContentControl, which is how highlighted code
    /// ends up nested in a paragraph. Containers of other types add nothing.
    /// </summary>
    public void AddInlineRun(IRichTextContainer run)
    {
        if (run is UWPRichTextContainer container)
        {
            paragraph.Inlines.Add(new InlineUIContainer()
            {
                Child = new ContentControl()
                {
                    Content = container.richTextBlock
                }
            });
        }
    }

    /// <summary>
    /// TextBlocks are wrapped the same way because a paragraph's inlines cannot hold controls
    /// directly.
    /// </summary>
    public void AddInlineRun(TextBlock run)
    {
        paragraph.Inlines.Add(new InlineUIContainer()
        {
            Child = new ContentControl()
            {
                Content = run
            }
        });
    }
}
